/*
 * Connection-info view model for a media gateway unit: it wraps the unit's base unit in a
 * MediaGatewayModel and exposes whether transcoder options are visible.
 */
using ConfigurationManager.Model;


namespace ConfigurationManager.ViewModel
{
    public class MediaGatewayConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        #region Constructor

        public MediaGatewayConnectionInfoViewModel(UnitModel selectedUnit)
            : base(new MediaGatewayModel(selectedUnit.BaseUnit), null)
        {
        }

        #endregion // Constructor

        #region Properties

        public bool IsVisibleCapTranscoder
        {
            get
            {
                // Visibility follows the unit's transcoder license flag. If BaseUnit is not a
                // MediaGateway, the as-cast gives null and this read throws.
                return (selectedUnit.BaseUnit as CommonLib.Channels.MediaGateway).m_bTranscoderLicense;
            }
        }

        #endregion // Properties       
    }
}
