/*
 * Holds and edits the event e-mail settings together with the management server configuration.
 * StartService registers three message handlers and then asks configMan for the e-mail units.
 * OnGetEventEmail turns the reply into EventEmailInfo and records in EmailRequestType whether an
 * e-mail unit already exists. Assigning EventEmailInfo rebuilds the To and Cc strings.
 * ApplyExecute sends the server settings and then adds or updates the e-mail unit according to
 * EmailRequestType. OnResponse re-reads the e-mail data after WITHIN responses, and StopService
 * removes the handlers.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using ConfigurationManager.Model;
using ConfigurationManager.Infrastructure;
using Microsoft.Practices.Unity;
using ConfigurationManager.Interface;
using System.Collections.ObjectModel;
using ConfigurationManager.Infrastructure.Localization;
using CommonLib.Channels;

namespace ConfigurationManager.ViewModel
{
    public class EventOptionViewModel : ObservableObject
    {
        #region Member Variable
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        /// <summary>
        /// Backing field for Instance, created on first read; the constructor is public, so other
        /// instances can also exist.
        /// </summary>
        private static EventOptionViewModel instance;
        private UnitModel mgmtServerUnit;
        private MgmtServerModel mgmtServerInfo;
        private EmailModel eventEmailInfo;
        private EventEmailUserViewModel eventEmailUserViewModel;
        private ObservableCollection<ConfigurationManager.Infrastructure.EnhancedTreeViewItem> users;
        private string to;
        private string cc;
        #endregion

        #region Property
        public static EventOptionViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new EventOptionViewModel();

                return instance;
            }
        }
        
        /// <summary>
        /// Stays -1 until the first e-mail reply is handled, becomes 0 when no e-mail unit was
        /// found and 1 when one exists; ApplyExecute adds only on 0, so both -1 and 1 lead to
        /// SET_UNIT.
        /// </summary>
        public int EmailRequestType = -1;        
		#endregion

        /// <summary>
        /// Only resolves services from the container; no message handler is active until
        /// StartService runs.
        /// </summary>
        public EventOptionViewModel()
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.dialog = App.GetContainer().Resolve<IDialogService>();
        }

        public void StartService()
        {
            // Handlers are registered before the request on the last line so the reply to that
            // request can be handled.
            messenger.Messenger.Register<Message>("GetEventEmail", OnGetEventEmail);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("TestEventEmail", OnTestEventEmail);

            configMan.RequestCall(REQ_TYPE.REQ_Get_Email, SUB_REQ_TYPE.WITHIN, new List<BaseObj>());
        }

        public void StopService()
        {
            // Removes the registrations this object made, so the three handlers stop firing for
            // it.
            messenger.Messenger.DeRegister(this);
        }

        #region MgmtServerUnit
        public UnitModel MgmtServerUnit
        {
            get { return mgmtServerUnit; }
            set
            {
                mgmtServerUnit = value.Copy();
                RaisePropertyChanged( "MgmtServerUnit" );
            }
        }
		#endregion

        #region MgmtServerInfo
        public MgmtServerModel MgmtServerInfo
        {
            get { return mgmtServerInfo; }
            set
            {
                mgmtServerInfo = value;
                RaisePropertyChanged( "MgmtServerInfo" );
            }
        }
		#endregion

        #region EventEmailInfo
        /// <summary>
        /// The setter runs InitUserID before raising the change, so To and Cc already match the new
        /// model; assigning null throws there when LstReceiver is read.
        /// </summary>
        public EmailModel EventEmailInfo
        {
            get { return eventEmailInfo; }
            set
            {
                eventEmailInfo = value;
                InitUserID();
                RaisePropertyChanged( "EventEmailInfo" );
            }
        }
		#endregion

        #region EventEmailUserViewModel
        public EventEmailUserViewModel EventEmailUserViewModel
        {
            get { return eventEmailUserViewModel; }
            set
            {
                eventEmailUserViewModel = value;
                RaisePropertyChanged( "EventEmailUserViewModel" );
            }
        }
		#endregion

        #region Users
        public ObservableCollection<EnhancedTreeViewItem> Users
        {
            get { return users; }
            set 
            { 
                users = value;
                RaisePropertyChanged( "Users" );
            }
        }
		#endregion

        #region To
        public string To
        {
            get { return to; }
            set
            {
                to = value;
                RaisePropertyChanged( "To" );
            }
        }
		#endregion

        #region Cc
        public string Cc
        {
            get { return cc; }
            set
            {
                cc = value;
                RaisePropertyChanged( "Cc" );
            }
        }
		#endregion


        #region PopEventEmailUserToCommand
        /// <summary>
        /// Each read builds a new command; this one opens the recipient editor for To (isCc false),
        /// the next one for Cc.
        /// </summary>
        public System.Windows.Input.ICommand PopEventEmailUserToCommand
        {
            get
            {
                return new RelayCommand<System.Windows.UIElement>((System.Windows.UIElement ui) => PopEventEmailUserExecute(ui, false));
            }
        }
		#endregion

        #region PopEventEmailUserCcCommand
        public System.Windows.Input.ICommand PopEventEmailUserCcCommand
        {
            get
            {
                return new RelayCommand<System.Windows.UIElement>((System.Windows.UIElement ui) => PopEventEmailUserExecute(ui, true ));
            }
        }
		#endregion


        /// <summary>
        /// A fresh EventEmailUserViewModel is resolved per call and given the shared Users
        /// collection and current EventEmailInfo, with IsCc selecting which recipient group it
        /// edits.
        /// </summary>
        private void PopEventEmailUserExecute(System.Windows.UIElement targetUI, bool isCc)
        {
            EventEmailUserViewModel = App.GetContainer().Resolve<EventEmailUserViewModel>();
            this.EventEmailUserViewModel.Users       = Users;
            this.EventEmailUserViewModel.IsCc        = isCc;
            this.EventEmailUserViewModel.EventEmailInfo = EventEmailInfo;
        }

        /// <summary>
        /// Splits receivers by m_bCC and joins each address with a trailing "; ". Receivers A (not
        /// CC), B (CC), C (not CC) give To "A; C; " and Cc "B; "; an empty list leaves both "".
        /// </summary>
        public void InitUserID()
        {
            // Both strings are cleared first; without this, calling again would append the same
            // recipients after the old ones.
            To = "";
            Cc = "";
            for (int i = 0; i < EventEmailInfo.LstReceiver.Count; i++)
            {
                if(!EventEmailInfo.LstReceiver[i].m_bCC)
                    To += (EventEmailInfo.LstReceiver[i].m_strAddress + "; ");
                else
                    Cc += (EventEmailInfo.LstReceiver[i].m_strAddress + "; ");
            }
        }

        #region DefaultSMTPPortCommand
        public System.Windows.Input.ICommand DefaultSMTPPortCommand
        {
            get
            {
                return new RelayCommand(new Action(DefaultSMTPPortExecute));
            }
        }

        private void DefaultSMTPPortExecute()
        {
            // 25 is the standard SMTP port.
            this.EventEmailInfo.SMTPPort = 25;
        }
		#endregion

        #region EmailTestCommand
        public System.Windows.Input.ICommand EmailTestCommand
        {
            get
            {
                return new RelayCommand(new Action(EmailTestExecute));
            }
        }

        private void EmailTestExecute()
        {
            // The test uses the current form values, which need not have been applied yet.
            Email emailInfo = MakeEmailInfo();
            configMan.RequestCall(REQ_TYPE.REQ_Test_Email, SUB_REQ_TYPE.WITHIN, new List<BaseObj> { emailInfo });
            
        }
        #endregion

        #region ApplyCommand
        public System.Windows.Input.ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(new Action(ApplyExecute));
            }
        }

        private void ApplyExecute()
        {
            // The cast throws if BaseUnit is not a ManagementServer, and MgmtServerInfo must be
            // assigned before Apply runs.
            ManagementServer mgmtServer = (ManagementServer)MgmtServerInfo.BaseUnit;
            ClientConfig cfg            = MgmtServerInfo.ClientConfig;
            
            // Server settings are sent first, then the e-mail unit in a separate request.
            configMan.RequestCall(REQ_TYPE.SET_UNIT, SUB_REQ_TYPE.MANAGEMENT_SERVER, new List<BaseObj> { mgmtServer, cfg }); 

            Email email = MakeEmailInfo();
            // 0 means no e-mail unit was found on the server, so it is added; otherwise the
            // existing one is updated.
            if(EmailRequestType == 0)
                configMan.RequestCall(REQ_TYPE.ADD_EXIST_UNIT, SUB_REQ_TYPE.WITHIN, new List<BaseObj> { email });
            else
                configMan.RequestCall(REQ_TYPE.SET_UNIT, SUB_REQ_TYPE.WITHIN, new List<BaseObj> { email });
        }

        /// <summary>
        /// Copies each field of EventEmailInfo onto a new Email; the Uuid comes from
        /// EventEmailInfo.UID, which for a blank model is whatever a new Email carries.
        /// </summary>
        private Email MakeEmailInfo()
        {
            Email unit = new Email();
            unit.Uuid = EventEmailInfo.UID;
            unit.m_lstReceiver = EventEmailInfo.LstReceiver;
            unit.m_strSubject = EventEmailInfo.Subject;
            unit.m_strSenderName = EventEmailInfo.SenderName;
            unit.m_strSenderAddr = EventEmailInfo.SenderAddr;
            unit.m_strSenderServer = EventEmailInfo.SenderServer;
            unit.m_nSMTPPort = EventEmailInfo.SMTPPort;
            unit.m_bUseSSL = EventEmailInfo.UseSSL;
            unit.m_nUseAuthentication = EventEmailInfo.UseAuthentication;
            unit.m_nSendInterval = EventEmailInfo.SendInterval;
            unit.m_strSenderID = EventEmailInfo.SenderID;
            unit.m_strSenderPwd = EventEmailInfo.SenderPwd;
            return unit;
        }
        #endregion

        #region CloseCommand
        public RelayCommand CloseCommand
        {
            get
            {
                return new RelayCommand( new Action( CloseExecute ) );
            }
        }

        private void CloseExecute()
        {
        }

		#endregion


        /// <summary>
        /// Payloads that are not a RequestObj are ignored. A WITHIN response triggers a new e-mail
        /// read, so EventEmailInfo and EmailRequestType follow the server again, letting the type
        /// switch from 0 to 1 after an add.
        /// </summary>
        private void OnResponse(Message message)
        {
            RequestObj response = message.Payload as RequestObj;
            if (response == null)
                return;

            if(response.m_nSubCommand == SUB_REQ_TYPE.WITHIN )
            {
                configMan.RequestCall(REQ_TYPE.REQ_Get_Email, SUB_REQ_TYPE.WITHIN, new List<BaseObj>());
            }
        }


        private void OnGetEventEmail(Message message)
        {
            List<Type> subUnitType          = new List<Type>() { typeof(Email) };
            // The payload is cast to IEnumerable<BaseObj>, which throws for other types; the list
            // is filtered to Email units, and only the first match is used below.
            ObservableCollection<EnhancedTreeViewItem> eventEmailUnits  = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)message.Payload, new EnhancedTreeViewItem(), subUnitType, x => x.UnitType == typeof(Email), null, null, true);

            // 접속한 mgmt 서버에 이벤트 메일 유닛이 등록되어 있음 => Set_Email
            if (eventEmailUnits.Count != 0)
            {
                this.EventEmailInfo = new EmailModel(((UnitModel)eventEmailUnits[0]).BaseConfig);
                this.EmailRequestType = 1;
            }
            else // 등록 안되어있음 => Add_Existing
            {
                // A blank Email fills the form so the user can enter settings that Apply will add.
                Email email = new Email();
                
                EventEmailInfo = new EmailModel(email);
                this.EmailRequestType = 0;
            }
        }
        /// <summary>
        /// The payload is cast directly, so a non-RequestObj payload throws.
        /// </summary>
        private void OnTestEventEmail(Message message)
        {
            RequestObj response = (RequestObj)message.Payload;
            // Result codes other than SUCCESS and NOT_SEND_EMAIL leave this empty, yet the popup
            // is still shown.
            string messge = "";

            // Success
            if (response.m_nResCode == RES_CODE.SUCCESS)
            {
                messge = (string)TranslationManager.Instance.Translate("IDS_CMS_POP_SUCCESS_MAILTEST");
            }
            // Fail
            else if (response.m_nResCode == RES_CODE.NOT_SEND_EMAIL)
            {
                messge = (string)TranslationManager.Instance.Translate("IDS_CMS_POP_FAIL_MAILTEST");
            }

            OneBtnMessageViewModel popup = new OneBtnMessageViewModel();
            popup.Message = messge;
            // The warning icon is used for both success and failure.
            popup.MessageType = IMAGE_TYPE.WARNING_ICON;

            this.dialog.ShowDialog(this, popup);
        }
        
    }
}
