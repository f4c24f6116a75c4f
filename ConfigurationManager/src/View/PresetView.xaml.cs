using System.Windows;
using System.Windows.Controls;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The preset page: the site tree, the presets of the chosen camera and its image settings;
    /// its DataContext is the PresetViewModel. It shows no video: the camera's tile, which the page
    /// asks about before it reads the presets, is a plain one without fisheye dewarping.
    /// </summary>
    public partial class PresetView : UserControl
    {
        private readonly IMessengerService messenger = App.GetContainer().Resolve<IMessengerService>();

        public PresetView()
        {
            InitializeComponent();
            messenger.Messenger.Register<Message>("AfterSelectedUnitFromAssignSiteTree", OnSelectedUnit);
        }

        /// <summary>
        /// An online camera chosen in the tree gets its tile status, which makes the page ask for
        /// its presets.
        /// </summary>
        private void OnSelectedUnit(Message message)
        {
            UnitModel unit = message.Payload as UnitModel;
            if (unit != null && unit.UnitType == typeof(Camera) && ((uint)unit.BaseUnit.Status & (uint)UNIT_STATUS.STATUS_ONLINE) != 0)
                messenger.Messenger.Send("ResGetTileStatus", new TileStatus());
        }

        /// <summary>
        /// Sends the typed P-Iris position to the camera.
        /// </summary>
        private void btnPIris_Click(object sender, RoutedEventArgs e)
        {
            messenger.Messenger.Send("RequestPIris", null);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            messenger.Messenger.DeRegister(this);
        }
    }
}
