/*
 * Exposes visibility flags and list indices for the connection panel of one configuration unit,
 * all derived from the unit's runtime type and its IsParentTransactionServer flag. SelIdxSubType
 * and SelIdxTSSubType translate between a zero-based combo-box index and the ChannelSubType stored
 * on the unit's BaseUnit. Both properties read and write that same field, so setting one can
 * change what the other returns. Yet each setter raises a change notification only for itself.
 */
using ConfigurationManager.Model;
using CommonLib.Channels;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Reads the unit through the inherited selectedUnit field and SelectedUnit property, which are
    /// fed by the unit passed to the constructor.
    /// </summary>
    public class SensorConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        public SensorConnectionInfoViewModel(UnitModel selectedUnit)
            : base(selectedUnit)
        {
        }

        /// <summary>
        /// True for every unit type except TransactionServer and Recorder. For example, a Camera
        /// gives true whether or not its parent is a transaction server.
        /// </summary>
        public bool IsTypeVisible
        {
            get { return (selectedUnit.UnitType != typeof(TransactionServer)) && (selectedUnit.UnitType != typeof(Recorder));; }
        }

        public bool IsTransactionServer
        {
            get { return selectedUnit.UnitType == typeof(TransactionServer); }
        }

        public bool IsDevice
        {
            // A Recorder under a transaction server gives false here, and no flag below covers
            // that case.
            get { return (selectedUnit.UnitType == typeof(Recorder)) && (!SelectedUnit.IsParentTransactionServer); }
        }

        public bool IsCamera
        {
            // For Camera, Sensor and Relay, each plain flag pairs with an
            // IsParentTransactionServer flag of the same type. Exactly one of the pair is true for
            // a unit of that type, and both are false for any other type.
            get { return (selectedUnit.UnitType == typeof(Camera)) && (!SelectedUnit.IsParentTransactionServer); }
        }

        public bool IsSensor
        {
            get { return (selectedUnit.UnitType == typeof(Sensor)) && (!SelectedUnit.IsParentTransactionServer); }
        }

        public bool IsAlarmOut
        {
            get { return (selectedUnit.UnitType == typeof(Relay)) && (!SelectedUnit.IsParentTransactionServer); }
        }

        public bool IsParentTransactionServerCamera
        {
            get { return (selectedUnit.UnitType == typeof(Camera)) && (SelectedUnit.IsParentTransactionServer); }
        }

        public bool IsParentTransactionServerSensor
        {
            get { return (selectedUnit.UnitType == typeof(Sensor) && (SelectedUnit.IsParentTransactionServer)); }
        }

        public bool IsParentTransactionServerAlarmOut
        {
            get { return (selectedUnit.UnitType == typeof(Relay) && (SelectedUnit.IsParentTransactionServer)); }
        }

        /// <summary>
        /// The getter and setter use one hand-kept table per unit type, so an entry changed in one
        /// must be changed in the other.
        /// </summary>
        public int SelIdxSubType
        {
            get
            {
                // Cameras use seven entries, numbered 0 to 6. The indices follow this table, not
                // the sub-type names: 5 maps to CHANNEL_IPNX_05 and 6 maps to CHANNEL_IPNX_04.
                if (selectedUnit.UnitType == typeof(Camera))
                {
                    if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_ENHANCED_VMS)
                        return 0;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_ALID)
                        return 1;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_01)
                        return 2;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_02)
                        return 3;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_03)
                        return 4;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_05)
                        return 5;
                    else if (((Camera)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_04)
                        return 6;
                }
                else if (selectedUnit.UnitType == typeof(Sensor))
                {
                    // Sensors use four entries, 0 to 3. A sensor holding CHANNEL_IPNX_SENSOR_05
                    // matches none of them and falls through to 0.
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_ENHANCED_VMS)
                        return 0;
                    else if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_SENSOR)
                        return 1;
                    else if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_03)
                        return 2;
                    else if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_04)
                        return 3;
                }
                else if (selectedUnit.UnitType == typeof(Relay))
                {
                    // Relays use the same four-slot pattern as sensors, with relay sub-types in
                    // slots 1 to 3.
                    if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_ENHANCED_VMS)
                        return 0;
                    else if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_RELAY)
                        return 1;
                    else if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_RELAY_03)
                        return 2;
                    else if (((Relay)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_RELAY_04)
                        return 3;
                }

                // Any unlisted sub-type, and any unit type other than Camera, Sensor or Relay,
                // reads as 0. That is the same index as CHANNEL_ENHANCED_VMS.
                return 0;
            }

            // An index outside the table for the unit type leaves ChannelSubType unchanged. The
            // change notification is still raised.
            set
            {
                if (selectedUnit.UnitType == typeof(Camera))
                {
                    if (value == 0)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_ENHANCED_VMS;
                    else if (value == 1)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_ALID;
                    else if (value == 2)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_01;
                    else if (value == 3)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_02;
                    else if (value == 4)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_03;
                    else if (value == 5)
                    {
                       ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_05;
                    }
                    else if (value == 6)
                        ((Camera)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_04;
                }
                else if (selectedUnit.UnitType == typeof(Sensor))
                {
                    if (value == 0)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_ENHANCED_VMS;
                    else if (value == 1)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_SENSOR;
                    else if (value == 2)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_03;
                    else if (value == 3)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_04;
                }
                else if (selectedUnit.UnitType == typeof(Relay))
                {
                    if (value == 0)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_ENHANCED_VMS;
                    else if (value == 1)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_RELAY;
                    else if (value == 2)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_RELAY_03;
                    else if (value == 3)
                        ((Relay)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_RELAY_04;
                }

                // SelIdxTSSubType reads the same field but is not notified here. A view bound to
                // both can show a stale index for it.
                RaisePropertyChanged("SelIdxSubType");
            }
        }

        /// <summary>
        /// Handles only sensors and uses its own three-entry list, which starts at
        /// CHANNEL_IPNX_SENSOR_03. A sensor holding CHANNEL_SENSOR reads as 0, and writing that 0
        /// back stores CHANNEL_IPNX_SENSOR_03.
        /// </summary>
        public int SelIdxTSSubType
        {
            get
            {
                if (selectedUnit.UnitType == typeof(Sensor))
                {
                    if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_03)
                        return 0;
                    else if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_04)
                        return 1;
                    else if (((Sensor)selectedUnit.BaseUnit).ChannelSubType == CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_05)
                        return 2;
                }

                // Non-sensor units, and sensor sub-types outside the three-entry list, read as 0.
                return 0;
            }

            set
            {
                if (selectedUnit.UnitType == typeof(Sensor))
                {
                    // These are separate ifs rather than else-if. The tested values exclude each
                    // other, so at most one assignment runs.
                    if (value == 0)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_03;
                    if (value == 1)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_04;
                    if (value == 2)
                        ((Sensor)selectedUnit.BaseUnit).ChannelSubType = CHANNEL_SUB_TYPE.CHANNEL_IPNX_SENSOR_05;
                }

                // Raised even when the value is outside 0 to 2 or the unit is not a sensor, in
                // which case nothing was changed.
                RaisePropertyChanged("SelIdxTSSubType");
            }


        }

    }
}
