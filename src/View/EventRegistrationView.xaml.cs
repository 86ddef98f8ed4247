using System.Collections.Generic;
using System.Windows.Controls;
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.View
{
    public partial class EventRegistrationView : UserControl
    {
        private readonly IMessengerService messenger;

        public EventRegistrationView()
        {
            InitializeComponent();

            messenger = App.GetContainer().Resolve<IMessengerService>();
            // The view holds the event list (SetEventList) and hands it back, edited, when Apply asks (ReqGetEventList).
            Loaded += (s, e) =>
            {
                messenger.Messenger.Register<Message>("SetEventList", OnSetEventList);
                messenger.Messenger.Register<Message>("ReqGetEventList", OnReqGetEventList);
                // The view model asks in StartService, before this view exists; the answer to that may come first.
                App.GetContainer().Resolve<IConfigurationMan>().RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null);
            };
            Unloaded += (s, e) => messenger.Messenger.DeRegister(this);
        }

        private void OnSetEventList(Message message)
        {
            xEvents.ItemsSource = (List<EventInfoModel>)message.Payload;
            if (xEvents.SelectedIndex < 0)
                xEvents.SelectedIndex = 0;
        }

        private void OnReqGetEventList(Message message)
        {
            xEvents.CommitEdit(DataGridEditingUnit.Row, true);
            messenger.ResGetEventList((List<EventInfoModel>)xEvents.ItemsSource ?? new List<EventInfoModel>());
        }
    }
}
