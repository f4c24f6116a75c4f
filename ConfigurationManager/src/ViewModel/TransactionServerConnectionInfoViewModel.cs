/*
 * Exposes a transaction-server connection view model whose IsConnectDevice flag is computed from
 * the selected unit's status bits rather than stored.
 */
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class TransactionServerConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        public TransactionServerConnectionInfoViewModel(UnitModel selectedUnit)
            : base(new TransactionServerModel(selectedUnit.BaseUnit), null)
        {

        }

        public bool IsConnectDevice
        {
            get
            {
                bool isConnected = false;

                // A set low status bit means not connected: STATUS 3 gives false, and STATUS 2
                // gives true.
                if(((uint)selectedUnit.STATUS & 1) == 1)
                    isConnected = false;
                else
                    isConnected = true;

                return isConnected;
            }

            set
            {
                RaisePropertyChanged("IsConnectDevice");
            }

        }
    }
}
