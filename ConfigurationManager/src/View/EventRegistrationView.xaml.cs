using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.View
{
    /// <summary>
    /// The event table page: the events by unit type and the fields of the chosen one; its
    /// DataContext is the EventRegistrationViewModel. It shows the list the page sends and hands
    /// the edited list back when the page applies it.
    /// </summary>
    public partial class EventRegistrationView : UserControl
    {
        private readonly IMessengerService messenger = App.GetContainer().Resolve<IMessengerService>();

        public EventRegistrationView()
        {
            InitializeComponent();
            messenger.Messenger.Register<Message>("SetEventList", SetEventList);
            messenger.Messenger.Register<Message>("ReqGetEventList", ReqGetEventList);
        }

        private void SetEventList(Message message)
        {
            EventTreeList.Model = EventInfoTreeModel.SetEventInfoTreeModel((List<EventInfoModel>)message.Payload);
            foreach (var node in EventTreeList.Nodes)
                node.IsExpanded = true;
        }

        private void ReqGetEventList(Message message)
        {
            EventInfoTreeModel treeModel = EventTreeList.Model as EventInfoTreeModel;
            if (treeModel != null)
                messenger.Messenger.Send("ResGetEventList", EventInfoTreeModel.GetEventInfoTreeModel(treeModel));
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            messenger.Messenger.DeRegister(this);
        }
    }
}
