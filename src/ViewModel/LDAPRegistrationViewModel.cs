/*
 * Backs the LDAP registration screen as a lazily created singleton that holds a tree of LDAP
 * server units and an LDAPInfoViewModel for the selected server. StartService registers four
 * messenger handlers and asks the configuration manager for the unit list. The replies arrive as
 * messages that fill, grow or shrink LDAPServers, or confirm an update. Commands send BaseObj
 * lists through configMan with the LDAP sub-request type: MULTI_ADD from the AddLDAP form,
 * MULTI_UPDATE from the selected server's form and MULTI_DELETE for the selection. Both forms must
 * pass CheckLDAPInfoValidity before anything is sent.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Localization = ConfigurationManager.Infrastructure.Localization;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    public class LDAPRegistrationViewModel : ConfigViewModel
    {
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;

        /// <summary>
        /// Captured from the thread that constructs the instance; adding and removing children in
        /// the tree is queued on it with BeginInvoke, not applied inside the message handler
        /// itself.
        /// </summary>
        protected Dispatcher mainThreadDispatcher;

        ObservableCollection<EnhancedTreeViewItem> ldapServers;
        public ObservableCollection<EnhancedTreeViewItem> LDAPServers
        {
            get { return ldapServers; }
            set
            {
                ldapServers = value;
                // A server can be added only while the list is empty: Count 0 gives true, Count 1
                // or more gives false. The field is set directly, so the separate
                // RaisePropertyChanged is what updates the binding.
                isEnabledAddLdap = (ldapServers.Count > 0) ? false : true;
                RaisePropertyChanged("IsEnabledAddLdap");
                RaisePropertyChanged("LDAPServers");
            }
        }

        UnitModel selectedUnit;
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                // Stores the result of value.Copy() rather than the caller's object, and the form
                // and commands work on that result; null clears the selection.
                selectedUnit = value == null ? null : value.Copy();
                RaisePropertyChanged("SelectedUnit");

                // The form is rebuilt on every assignment, and null yields a blank form.
                ChangeLDAPInfoView(selectedUnit);
            }
        }

        protected LDAPInfoViewModel ldapInfoViewModel;
        public LDAPInfoViewModel LDAPInfoViewModel
        {
            get { return ldapInfoViewModel; }
            set
            {
                ldapInfoViewModel = value;
                RaisePropertyChanged("LDAPInfoViewModel");
            }
        }

        LDAPInfoViewModel addLDAP;
        public LDAPInfoViewModel AddLDAP
        {
            get { return addLDAP; }
            set
            {
                addLDAP = value;
                RaisePropertyChanged("AddLDAP");
            }
        }

        bool isEnabledAddLdap;
        /// <summary>
        /// Also recomputed whenever LDAPServers is replaced or a top-level server is added or
        /// removed, so a value set here lasts only until the next of those.
        /// </summary>
        public bool IsEnabledAddLdap
        {
            get { return isEnabledAddLdap; }
            set
            {
                isEnabledAddLdap = value;
                RaisePropertyChanged("IsEnabledAddLdap");
            }
        }

        #region singletone

        /// <summary>
        /// Reached only through Instance; it resolves the services from the application container
        /// but registers no handlers and sends no request until StartService is called.
        /// </summary>
        private LDAPRegistrationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }
        /// <summary>
        /// The first access creates the instance, and that thread's dispatcher becomes
        /// mainThreadDispatcher; later accesses return the same object.
        /// </summary>
        public static LDAPRegistrationViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new LDAPRegistrationViewModel();

                return instance;
            }
        }
        static LDAPRegistrationViewModel instance;

        #endregion

        #region user defined functions

        /// <summary>
        /// OnGetUnitList consumes the unit-list reply once, while the add, delete and update
        /// handlers stay registered until StopService or Dispose.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>(MessageSpec.GetUnitList, OnGetUnitList);
            messenger.Messenger.Register<Message>(MessageSpec.AddUnitList, OnAddUnitList);
            messenger.Messenger.Register<Message>(MessageSpec.DeleteUnitList, OnDeleteUnitList);
            messenger.Messenger.Register<Message>(MessageSpec.UpdateUnitList, OnUpdateUnitList);

            // config 데이터 요청
            configMan.RequestCall(REQ_TYPE.GET_UNITLIST, (SUB_REQ_TYPE)CrossRef.SUB_REQ_TYPE_GET_LDAP_INFO, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Returns false in every case, so a caller asking before leaving the screen never sees
        /// pending edits here.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// designer constructor
        /// </summary>
        /// <param name="configMan"></param>
        /// <param name="messenger"></param>
        /// <param name="dialog"></param>
        public LDAPRegistrationViewModel(IConfigurationMan configMan,
                                               IMessengerService messenger,
                                           IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            // Unlike the singleton path, this constructor registers the handlers and sends the
            // unit-list request itself, so StartService is not needed when it is used.
            this.messenger.Messenger.Register<Message>(MessageSpec.GetUnitList, OnGetUnitList);
            this.messenger.Messenger.Register<Message>(MessageSpec.AddUnitList, OnAddUnitList);
            this.messenger.Messenger.Register<Message>(MessageSpec.DeleteUnitList, OnDeleteUnitList);
            this.messenger.Messenger.Register<Message>(MessageSpec.UpdateUnitList, OnUpdateUnitList);

            // config 데이터 요청
            configMan.RequestCall(REQ_TYPE.GET_UNITLIST, (SUB_REQ_TYPE)CrossRef.SUB_REQ_TYPE_GET_LDAP_INFO, new List<BaseObj>());
        }

        public override void Dispose()
        {
            messenger.Messenger.DeRegister(this);
            GC.Collect();

            base.Dispose();
        }

        #region messenger methods

        protected void OnGetUnitList(Message message)
        {
            List<Type> types = new List<Type>();
            types.Add(typeof(LDAPServerInfo));

            // Replaces the whole collection, which also recomputes IsEnabledAddLdap; the type list
            // and predicate both limit the result to LDAPServerInfo units.
            LDAPServers = CMCommUtil.SortUnitListAsUnitModels(
                            message.Payload as IEnumerable<BaseObj>,
                            new EnhancedTreeViewItem(),
                            types,
                            x => (x.UnitType == typeof(LDAPServerInfo)),
                            null, null, true
                        );

            // Only the first unit-list reply is applied. Later GetUnitList messages are ignored
            // until StartService or the designer constructor registers the handler again.
            messenger.Messenger.DeRegister(MessageSpec.GetUnitList, (Action<Message>)OnGetUnitList);
        }

        void OnAddUnitList(Message message)
        {
            List<BaseObj> addingUnits = ((IEnumerable<BaseObj>)message.Payload).ToList();
            // The predicate is true for units whose ParentUuid matches no Uuid in this same
            // payload. For a batch holding a server and one of its children, only the server
            // passes as a root. Every payload item is cast to BaseConfig.
            ObservableCollection<ConfigurationManager.Infrastructure.EnhancedTreeViewItem> rtnUnitModels =
                CMCommUtil.SortUnitListAsUnitModels(
                                                message.Payload as IEnumerable<BaseObj>,
                                                new ConfigurationManager.Infrastructure.EnhancedTreeViewItem(),
                                                new List<Type> { typeof(LDAPServerInfo) },
                                                x => !addingUnits.Exists(y => ((BaseConfig)y).Uuid == x.ParentUuid),
                                                null, null, true);


            foreach (UnitModel rootModel in rtnUnitModels)
            {
                UnitModel parentModel = null;
                // A root whose parent is found nowhere in LDAPServers becomes a top-level entry,
                // and IsEnabledAddLdap is recomputed from the new count.
                if ((parentModel = CMCommUtil.FindUnitModelByUID(LDAPServers, rootModel.ParentUuid)) == null)
                {
                    LDAPServers.Add(rootModel);
                    IsEnabledAddLdap = (ldapServers.Count > 0) ? false : true;
                    continue;
                }
                // Otherwise the root is attached under its existing parent. parentModel and
                // rootModel are fresh on each loop pass, so every queued delegate keeps its own
                // pair.
                Action sortAction = delegate
                {
                    parentModel.AddChild(rootModel);
                };

                mainThreadDispatcher.BeginInvoke(sortAction);
            }
        }

        void OnDeleteUnitList(Message message)
        {
            List<BaseObj> deletedUnits = ((IEnumerable<BaseObj>)message.Payload).ToList();
            ObservableCollection<ConfigurationManager.Infrastructure.EnhancedTreeViewItem> rtnUnitModels =
                CMCommUtil.SortUnitListAsUnitModels(
                                                message.Payload as IEnumerable<BaseObj>,
                                                new ConfigurationManager.Infrastructure.EnhancedTreeViewItem(),
                                                new List<Type> { typeof(LDAPServerInfo) },
                                                x => !deletedUnits.Exists(y => ((BaseConfig)y).Uuid == x.ParentUuid),
                                                null, null, true);

            foreach (UnitModel rootModel in rtnUnitModels)
            {
                UnitModel parentModel = null;
                // Works like OnAddUnitList: a root with no parent in the tree is treated as a
                // top-level server and removed by UID, and a UID that is not in the list is
                // ignored.
                if ((parentModel = CMCommUtil.FindUnitModelByUID(LDAPServers, rootModel.ParentUuid)) == null)
                {
                    // 즉, LDAP의 경우, 최상위 parent가 listview에 나타남.
                    int idx = -1;

                    // 최상위 객체 삭제
                    if ((idx = LDAPServers.ToList().FindIndex(u => ((UnitModel)u).UID == rootModel.UID)) >= 0)
                    {
                        LDAPServers.RemoveAt(idx);
                    }
                    IsEnabledAddLdap = (ldapServers.Count > 0) ? false : true;

                    continue;
                }
                // Children are removed from their parent on the dispatcher, queued the same way as
                // additions.
                Action sortAction = delegate
                {
                    parentModel.DeleteChild(rootModel);
                };

                mainThreadDispatcher.BeginInvoke(sortAction);
            }

            // Any deleted root resets the form to a blank LDAPServerInfo, even when the removed
            // unit was not the one on show; selectedUnit itself is left as it was.
            if (rtnUnitModels.Count > 0)
                ChangeLDAPInfoView(null);
        }

        void OnUpdateUnitList(Message message)
        {
            // 업데이트 결과 화면에 표시
            IEnumerable<BaseConfig> rtnObjs =
                (message.Payload as IEnumerable<BaseObj>)
                .Where(e => e.GetType() == typeof(LDAPServerInfo))
                .Select(e => (BaseConfig)e);

            // Only the exact type LDAPServerInfo counts, so subclasses are skipped; one finished
            // dialog is shown per message, however many servers it carries.
            if (rtnObjs.Count() > 0)
            {
                OneBtnMessageViewModel dialogModel = new OneBtnMessageViewModel();
                dialogModel.Message =
                    (string)Localization.TranslationManager.Instance.Translate("STRING_FINISHED");
                dialogModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, dialogModel);
            }
        }

        #endregion

        #region subfunctions

        protected void ChangeLDAPInfoView(UnitModel selectedUnit)
        {
            // A null selection gives a form over a fresh LDAPServerInfo, while a selected unit of
            // another type leaves the current LDAPInfoViewModel in place.
            if (selectedUnit == null)
            {
                this.LDAPInfoViewModel = new LDAPInfoViewModel(new UnitModel(new LDAPServerInfo()));
            }
            else
            {
                if (selectedUnit.UnitType == typeof(LDAPServerInfo))
                {
                    this.LDAPInfoViewModel = new LDAPInfoViewModel(selectedUnit);
                }
            }
        }

        #endregion
        #endregion

        #region ICommands & Methods

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
        /// <summary>
        /// Validation runs on the form in LDAPInfoViewModel, but the request sends SelectedUnit's
        /// config after the form's extra values are copied into it.
        /// </summary>
        private void ApplyExecute()
        {
            // check unit selection
            if (SelectedUnit == null)
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();
                messageModel.Message = string.Format((string)Localization.TranslationManager.Instance.Translate(StringConst.IDS_CMS_MSG_SELECT_UPDATE_UNIT2),
                                                string.Format("{0} / {1}",
                                                                    Localization.TranslationManager.Instance.Translate(StringConst.IDS_CMS_USERGROUP),
                                                                    Localization.TranslationManager.Instance.Translate(StringConst.IDS_CMS_USER)));
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                // dialog popup
                dialog.ShowDialog(this, messageModel);
                return;
            }

            // Check validity
            if (!CheckLDAPInfoValidity(LDAPInfoViewModel)) return;

            // update
            LDAPServerInfo ldapServerInfo = ((LDAPServerInfo)SelectedUnit.BaseConfig);
            // Password and user attributes are held by the form rather than in the config, so they
            // are written into the LDAPServerInfo before the update request goes out.
            ldapServerInfo.m_strPassword = LDAPInfoViewModel.Password;
            ldapServerInfo.ltUserAttribute = ((LDAPModel)LDAPInfoViewModel.SelectedUnit).LstUserAttribute;

            // request via IF
            configMan.RequestCall(
                REQ_TYPE.MULTI_UPDATE, (SUB_REQ_TYPE)CrossRef.SUB_REQ_TYPE_GET_LDAP_INFO,
                new List<BaseObj> { SelectedUnit.BaseConfig });
        }

        public ICommand PopAddLDAPCommand
        {
            get { return new RelayCommand<UIElement>(UIElement => PopAddLDAPExecute(UIElement)); }
        }
        private void PopAddLDAPExecute(UIElement targetUI)
        {
            // Only the presence of the target element is checked. Each call replaces AddLDAP with
            // a form over a new LDAPServerInfo, dropping whatever was entered before.
            if (targetUI == null) return;

            AddLDAP = new LDAPInfoViewModel(new UnitModel(new LDAPServerInfo()));
            return;
        }

        public ICommand CloseLDAPCommand
        {
            get { return new RelayCommand(CloseLDAPExecute); }
        }
        private void CloseLDAPExecute()
        {
            return;
        }

        public ICommand RegisterCommand
        {
            get { return new RelayCommand(RegisterExecute); }
        }
        private void RegisterExecute()
        {
            // Check validity
            if (!CheckLDAPInfoValidity(AddLDAP)) return;

            // Fills in the config held by the AddLDAP form directly, and the request carries that
            // same object.
            LDAPServerInfo serviceInfo = ((LDAPServerInfo)AddLDAP.SelectedUnit.BaseConfig);
            // New servers are always placed under the default management UID.
            serviceInfo.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            // The name is always assigned by configMan.GetNewName from the filled-in config, not
            // taken from the form.
            serviceInfo.Name = configMan.GetNewName(serviceInfo);
            serviceInfo.m_strPassword = AddLDAP.Password;
            serviceInfo.ltUserAttribute = ((LDAPModel)AddLDAP.SelectedUnit).LstUserAttribute;

            // request via IF
            configMan.RequestCall(
                REQ_TYPE.MULTI_ADD, (SUB_REQ_TYPE)CrossRef.SUB_REQ_TYPE_GET_LDAP_INFO,
                new List<BaseObj> { serviceInfo });

            // reload
            AddLDAP.SelectedUnit = new LDAPModel(new LDAPServerInfo());
            // Resetting both the model and Password leaves a blank form for another entry, and
            // AddLDAP no longer refers to the LDAPServerInfo just sent.
            AddLDAP.Password = string.Empty;
        }
        /// <summary>
        /// Checks the fields in the order URL, port, ID, password and reports only the first empty
        /// one in a single warning dialog; a port of 0 counts as empty. For example, an empty ID
        /// plus an empty password shows only the ID message. Returns true with no dialog when all
        /// four are filled.
        /// </summary>
        private bool CheckLDAPInfoValidity(LDAPInfoViewModel LDAPInfo)
        {
            // Check validity
            if (((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_strLDAPurl.Equals(string.Empty) ||
                ((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_nPort.Equals(string.Empty) ||
                ((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_nPort == 0 ||
                ((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_strID.Equals(string.Empty) ||
                LDAPInfo.Password.Equals(string.Empty))
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();

                if (((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_strLDAPurl.Equals(string.Empty))
                {
                    // Check url
                    messageModel.Message = (string)Localization.TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_URL");
                }
                else if (((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_nPort.Equals(string.Empty) ||
                         ((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_nPort == 0)
                {
                    // Check port
                    messageModel.Message = (string)Localization.TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER");
                }
                else if (((LDAPServerInfo)LDAPInfo.SelectedUnit.BaseConfig).m_strID.Equals(string.Empty))
                {
                    // Check id
                    messageModel.Message = (string)Localization.TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_ID");
                }
                else if (LDAPInfo.Password.Equals(string.Empty))
                {
                    messageModel.Message = (string)Localization.TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PW");
                }
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                // dialog popup
                dialog.ShowDialog(this, messageModel);
                return false;
            }
            return true;
        }

        public ICommand DeleteCommand
        {
            get { return new RelayCommand(DeleteExecute); }
        }
        /// <summary>
        /// Uses the backing field selectedUnit, which holds the same value SelectedUnit returns.
        /// </summary>
        private void DeleteExecute()
        {
            // check unit selection
            if (selectedUnit == null)
            {
                OneBtnMessageViewModel messageModel = new OneBtnMessageViewModel();
                messageModel.Message = string.Format((string)Localization.TranslationManager.Instance.Translate(StringConst.IDS_CMS_SELECT_DELETE_UNIT2),
                                                string.Format("{0} / {1}",
                                                                    Localization.TranslationManager.Instance.Translate(StringConst.IDS_CMS_USERGROUP),
                                                                    Localization.TranslationManager.Instance.Translate(StringConst.IDS_CMS_USER)));
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                // dialog popup
                dialog.ShowDialog(this, messageModel);
                return;
            }

            // A unit of type LDAPServerInfo gets the LDAP sub-request and a confirmation prompt;
            // any other type is sent with SUB_REQ_TYPE.NONE and no prompt.
            SUB_REQ_TYPE subReq = selectedUnit.UnitType == typeof(LDAPServerInfo) ? (SUB_REQ_TYPE)CrossRef.SUB_REQ_TYPE_GET_LDAP_INFO : SUB_REQ_TYPE.NONE;

            if (subReq != SUB_REQ_TYPE.NONE)
            {
                // confirm delete
                TwoBtnMessageViewModel messageModel = new TwoBtnMessageViewModel();
                messageModel.Message = (string)Localization.TranslationManager.Instance.Translate(StringConst.IDS_CMS_MSG_CONFIRM_DELETE);
                messageModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                // Declining the confirmation returns before any request is sent.
                if (!dialog.ShowDialog(this, messageModel).Value)
                {
                    return;
                }
            }
            // LDAPServers is not changed here; OnDeleteUnitList removes entries when a
            // DeleteUnitList message arrives.
            configMan.RequestCall(REQ_TYPE.MULTI_DELETE, subReq, new List<BaseObj> { selectedUnit.BaseConfig });
        }
        #endregion

    }
}
