/*
 * Drives a WPF settings page for federated sites. It asks the configuration manager for the site
 * list, builds the list that comes back through the messenger into a tree, and exposes the chosen
 * site as an editable model plus many enable and visibility flags that the view binds to. Commands
 * send add, update, delete, manual-sync and refresh requests through configMan.RequestCall, and
 * OnResponse turns the replies into warning dialogs. OnGetFederationUnitList removes its own
 * registration after each run, so every action that expects a new list registers it again right
 * after sending its request. StartService registers the remaining handlers, sends the first list
 * request and sets the starting flag values; StopService drops every registration of this
 * instance.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using CommonLib.Channels;
using CommonLib;
using System.Collections.Generic;
using ConfigurationManager.Model;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using System.Windows;
using System.Linq;

namespace ConfigurationManager.ViewModel
{
    public class FederationConfigurationViewModel : ConfigViewModel
    {
        /// <summary>
        /// Backing field for the shared instance that Instance creates on first read.
        /// </summary>
        private static FederationConfigurationViewModel instance = null;
        /// <summary>
        /// Data center singleton. OnAddUnitList and OnDeleteUnitList read the current site-info
        /// configuration list from it.
        /// </summary>
        CommonLib.Channels.DataCenter m_DataCenter = CommonLib.Channels.DataCenter.GetInstance();
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Dispatcher of whichever thread runs the constructor, captured in both constructors.
        /// </summary>
        private Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Created anew on each StartService call.
        /// </summary>
        protected ConfigurationManager.Business.Repository m_Repository;

        /// <summary>
        /// Root of the site tree bound to the view. Each OnGetFederationUnitList call replaces the
        /// whole tree.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> fedsites;

        /// <summary>
        /// Form model for a site being added. AddSiteExecute validates and sends it, then replaces
        /// it with a blank one.
        /// </summary>
        private FederationConfigurationModel federatedModel;
        /// <summary>
        /// Editable model built from the selected site's BaseConfig.
        /// ApplyFederationSiteModification copies its fields back onto the site before sending an
        /// update.
        /// </summary>
        private FederationConfigurationModel fedModel;

        /// <summary>
        /// Set only through SelectedFerderationSite, which wraps the result of Copy on the chosen
        /// unit instead of storing the bound item.
        /// </summary>
        private UnitModel selectedFerderationSite;

        private bool isDeleteBtnEnabled;
        /// <summary>
        /// isAutoSyncEnabled and isAutoSyncDisabled are set as an opposite pair by the selection
        /// setter, one per radio option.
        /// </summary>
        private bool isAutoSyncEnabled;
        private bool isAutoSyncDisabled;
        private bool isSiteInformationViewEnabled;
        private Visibility isAddSiteViewVisible;
        private bool isFederationSiteInformationEnabled;
        /// <summary>
        /// Index into the six-entry interval list handled by GetTimeIntervalIndex and
        /// GetTimeInterval.
        /// </summary>
        private int selectedAutoSyncTimeIntervalIndex;
        private bool isAutoSyncComboBoxEnabled;
        private bool isNameAndDescriptionOptionsEnabled;
        private bool isAddSitePopupBtnEnabled;
        private bool isAddSiteBtnEnabled;
        private bool isApplyBtnEnabled;
        private bool isOptionsDialogChecked;
        private string selectedSiteStatus;
        
        /// <summary>
        /// Used only by Instance. It resolves the services from the application container and
        /// registers no handlers, leaving all registration to StartService.
        /// </summary>
        private FederationConfigurationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Registers the list and add handlers at construction. StartService registers these plus
        /// the delete, response and language handlers.
        /// </summary>
        public FederationConfigurationViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            this.messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationUnitList);
            this.messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
        }

        /// <summary>
        /// Builds the instance through the private constructor on the first read. Later reads
        /// return the same object.
        /// </summary>
        public static FederationConfigurationViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new FederationConfigurationViewModel();

                return instance;
            }
        }

        /// <summary>
        /// Handlers are registered before the request is sent, so an immediate reply still finds
        /// them. The request asks for federation site info with an empty object list, and the flags
        /// then reset to the starting state: site view and delete usable, add-site view collapsed,
        /// site information locked, options unchecked.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            // The subcommand constant comes from DEF_VALUE, so it is cast to SUB_REQ_TYPE for the
            // call.
            configMan.RequestCall(REQ_TYPE.MSG_CONTROL_REQUEST, 
                (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_SITE_INFO_TYPE, 
                new List<BaseObj>());
            
            IsDeleteBtnEnabled = true;
            IsSiteInformationViewEnabled = true;
            IsAddSiteViewVisible = Visibility.Collapsed;
            IsFederationSiteInformationEnabled = false;
            IsNameAndDescriptionOptionsEnabled = true;
            IsAddSitePopupBtnEnabled = true;
            IsAddSiteBtnEnabled = true;
            IsOptionsDialogChecked = false;
            m_Repository = new Business.Repository();
        }

        /// <summary>
        /// Always reports no unsaved changes.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Removes every messenger registration held by this instance, including a one-shot list
        /// handler that may still be pending.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Status text for the selected site, filled by GetSelectedSiteStatus on selection and on
        /// language change.
        /// </summary>
        public string SelectedSiteStatus
        {
            get { return selectedSiteStatus; }
            set
            {
                selectedSiteStatus = value;
                RaisePropertyChanged("SelectedSiteStatus");
            }
        }

        public bool IsOptionsDialogChecked
        {
            get { return isOptionsDialogChecked; }
            set
            {
                isOptionsDialogChecked = value;
                RaisePropertyChanged("IsOptionsDialogChecked");
            }
        }

        public bool IsApplyBtnEnabled
        {
            get { return isApplyBtnEnabled; }
            set
            {
                isApplyBtnEnabled = value;
                RaisePropertyChanged("IsApplyBtnEnabled");
            }
        }

        public bool IsAddSiteBtnEnabled
        {
            get { return isAddSiteBtnEnabled; }
            set
            {
                isAddSiteBtnEnabled = value;
                RaisePropertyChanged("IsAddSiteBtnEnabled");
            }
        }

        public bool IsAddSitePopupBtnEnabled
        {
            get { return isAddSitePopupBtnEnabled; }
            set
            {
                isAddSitePopupBtnEnabled = value;
                RaisePropertyChanged("IsAddSitePopupBtnEnabled");
            }
        }

        public bool IsNameAndDescriptionOptionsEnabled
        {
            get { return isNameAndDescriptionOptionsEnabled; }
            set
            {
                isNameAndDescriptionOptionsEnabled = value;
                RaisePropertyChanged("IsNameAndDescriptionOptionsEnabled");
            }
        }

        public bool IsAutoSyncComboBoxEnabled
        {
            get { return isAutoSyncComboBoxEnabled; }
            set
            {
                isAutoSyncComboBoxEnabled = value;
                RaisePropertyChanged("IsAutoSyncComboBoxEnabled");
            }
        }

        public int SelectedAutoSyncTimeIntervalIndex
        {
            get { return selectedAutoSyncTimeIntervalIndex; }
            set
            {
                selectedAutoSyncTimeIntervalIndex = value;
                RaisePropertyChanged("SelectedAutoSyncTimeIntervalIndex");
            }
        }

        public bool IsFederationSiteInformationEnabled
        {
            get { return isFederationSiteInformationEnabled; }
            set
            {
                isFederationSiteInformationEnabled = value;
                RaisePropertyChanged("IsFederationSiteInformationEnabled");
            }
        }

        public Visibility IsAddSiteViewVisible
        {
            get { return isAddSiteViewVisible; }
            set
            {
                isAddSiteViewVisible = value;
                RaisePropertyChanged("IsAddSiteViewVisible");
            }
        }

        public bool IsSiteInformationViewEnabled
        {
            get { return isSiteInformationViewEnabled; }
            set
            {
                isSiteInformationViewEnabled = value;
                RaisePropertyChanged("IsSiteInformationViewEnabled");
            }
        }

        public bool IsDeleteBtnEnabled
        {
            get { return isDeleteBtnEnabled; }
            set
            {
                isDeleteBtnEnabled = value;
                RaisePropertyChanged("IsDeleteBtnEnabled");
            }
        }

        /// <summary>
        /// Besides storing the value, it enables the interval combo box exactly when auto-sync is
        /// on. The combo box change is raised before this property's own change.
        /// </summary>
        public bool IsAutoSyncEnabled
        {
            get { return isAutoSyncEnabled; }
            set
            {
                isAutoSyncEnabled = value;
                if (isAutoSyncEnabled)
                {
                    IsAutoSyncComboBoxEnabled = true;
                }
                else
                {
                    IsAutoSyncComboBoxEnabled = false;
                }

                RaisePropertyChanged("IsAutoSyncEnabled");
            }
        }

        public bool IsAutoSyncDisabled
        {
            get { return isAutoSyncDisabled; }
            set
            {
                isAutoSyncDisabled = value;
                RaisePropertyChanged("IsAutoSyncDisabled");
            }
        }

        /// <summary>
        /// Replaced, not edited in place, whenever a new list message arrives.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> FederatedSites
        {
            get { return fedsites; }
            set
            {
                fedsites = value;
                RaisePropertyChanged("FederatedSites");
            }
        }

        public FederationConfigurationModel FederatedModel
        {
            get { return federatedModel; }
            set
            {
                federatedModel = value;
                RaisePropertyChanged("FederatedModel");
            }
        }

        /// <summary>
        /// Bound to the edit fields of the selected site; rebuilt on every new selection.
        /// </summary>
        public FederationConfigurationModel SelectedFederatedModel
        {
            get { return fedModel; }
            set
            {
                fedModel = value;
                RaisePropertyChanged("SelectedFederatedModel");
            }
        }

        /// <summary>
        /// A null assignment is ignored, so the previous selection and its flags stay. For a
        /// non-null site it wraps a Copy of the unit, builds SelectedFederatedModel from it, and
        /// then sets the flags according to the site's parent.
        /// </summary>
        public UnitModel SelectedFerderationSite
        {
            get { return selectedFerderationSite; }
            set
            {
                if (value != null)
                {
                    // The cast requires the bound unit to be a FederationSiteInfo. Edits on the
                    // page act on the object returned by Copy.
                    selectedFerderationSite = new UnitModel(((FederationSiteInfo)value.Unit).Copy<FederationSiteInfo>());
                    SelectedFederatedModel = new FederationConfigurationModel(SelectedFerderationSite.BaseConfig);
                    RaisePropertyChanged("SelectedFerderationSite");

                    // Case for sites whose parent is not the local system. With some other
                    // non-empty parent, the site loses name/description editing and Apply. A root
                    // (empty parent) keeps name/description editing. In both cases site
                    // information, delete and the options check are switched off.
                    if (SelectedFerderationSite.ParentUuid != DEF_VALUE.LOCAL_SYSTEM_GUID)
                    {
                        if (SelectedFerderationSite.ParentUuid != Guid.Empty)
                        {
                            IsNameAndDescriptionOptionsEnabled = false;
                            IsApplyBtnEnabled = false; 
                        }
                        else
                        {
                            IsNameAndDescriptionOptionsEnabled = true;
                        }
                        IsFederationSiteInformationEnabled = false;
                        IsDeleteBtnEnabled = false;
                        IsOptionsDialogChecked = false;                       
                    }
                    else
                    {
                        // Case for sites directly under the local system. Only an approved site
                        // unlocks site information, name/description, Apply and the options check.
                        // Delete stays on whatever the status.
                        if (((FederationSiteInfo)SelectedFerderationSite.Unit).m_fedStatus != FederationStatus.STATE_APPROVED)
                        {
                            IsFederationSiteInformationEnabled = false;
                            IsNameAndDescriptionOptionsEnabled = false;
                            IsApplyBtnEnabled = false;
                            IsOptionsDialogChecked = false;
                        }
                        else
                        {
                            IsFederationSiteInformationEnabled = true;
                            IsNameAndDescriptionOptionsEnabled = true;
                            IsApplyBtnEnabled = true;
                            IsOptionsDialogChecked = true;
                        }

                        IsDeleteBtnEnabled = true;
                    }

                    // Sets both radio flags from the model. Setting IsAutoSyncEnabled also toggles
                    // the combo box.
                    if (SelectedFederatedModel.IsAutoSyncEnabled)
                    {
                        IsAutoSyncEnabled = true;
                        IsAutoSyncDisabled = false;
                    }
                    else
                    {
                        IsAutoSyncEnabled = false;
                        IsAutoSyncDisabled = true;
                    }

                    // Runs after the flags above and can override them. An errored site with both
                    // username and password set gets site information, name/description and Apply
                    // enabled again, and the local system gets Apply enabled.
                    SelectedSiteStatus = GetSelectedSiteStatus();

                    // Converts the stored interval back to a combo index. For example, a stored 60
                    // gives index 2, and an unlisted value falls back to index 1.
                    SelectedAutoSyncTimeIntervalIndex = GetTimeIntervalIndex(((FederationSiteInfo)SelectedFerderationSite.Unit).syncObj.timeInterval);
                }
            }
        }

        /// <summary>
        /// Each command getter builds a new RelayCommand on every read.
        /// </summary>
        public ICommand RefreshSiteCommand
        {
            get { return new RelayCommand(OnRefreshSite); }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand(OnClose); }
        }

        public ICommand AddSiteCommand
        {
            get { return new RelayCommand(AddSiteExecute); }
        }
        
        public ICommand MannualSyncCommand
        {
            get { return new RelayCommand(ManualSynExecute); }
        }

        public ICommand DeleteSiteCommand
        {
            get { return new RelayCommand(DeleteSiteExecute); }
        }

        public ICommand SelectNewFederationSiteCommand
        {
            get { return new RelayCommand(SelectNewFederationSite); }
        }

        public ICommand ApplyFederationSiteModificationCommand
        {
            get { return new RelayCommand(ApplyFederationSiteModification); }
        }

        #region Messenger

        /// <summary>
        /// Builds the tree from the payload, with sites whose ParentUuid is Guid.Empty as roots,
        /// then deregisters itself so it handles only one list per registration. The add, delete,
        /// sync, apply and refresh actions register it again after sending their requests.
        /// </summary>
        private void OnGetFederationUnitList(Message message)
        {
            ObservableCollection<EnhancedTreeViewItem> sites = new ObservableCollection<EnhancedTreeViewItem>();
            // Only objects of this type are taken from the payload when sorting.
            List<Type> type = new List<Type>(){typeof(FederationSiteInfo)};

            FederatedSites = CMCommUtil.SortFederationSiteList(((IEnumerable<BaseObj>)message.Payload), new EnhancedTreeViewItem(),
                type,
                x => x.ParentUuid == Guid.Empty,
                null, 
                null,
                true);
            messenger.Messenger.DeRegister("GetFederationUnitList", new Action<Message>(OnGetFederationUnitList));
        }

        /// <summary>
        /// Handles replies to requests sent through configMan. It only shows a warning dialog and
        /// never changes the site list itself.
        /// </summary>
        private void OnResponse(Message message)
        {
            RequestObj req = (RequestObj)message.Payload;
            Language lang = Language.GetInstance();
            // Because && binds tighter than ||, add and delete replies reach the dialog path only
            // when they carry an error, while every update or control reply reaches it, error or
            // not. For example, an update with NO_ERROR on the config subcommand shows the success
            // text from GetErrorString.
            if ((req.m_nCommand == REQ_TYPE.MSG_ADD_REQUEST || req.m_nCommand == REQ_TYPE.MSG_DELETE_REQUEST) && req.m_nResCode != RES_CODE.NO_ERROR ||
                req.m_nCommand == REQ_TYPE.MSG_UPDATE_REQUEST || req.m_nCommand == REQ_TYPE.MSG_CONTROL_REQUEST)
            {
                string text = "";

                // Compared as int because the subcommand is a SUB_REQ_TYPE while the constants
                // come from DEF_VALUE.
                if ((int)req.m_nSubCommand == (int)DEF_VALUE.FEDERATION_SITE_INFO_TYPE || (int)req.m_nSubCommand == (int)DEF_VALUE.FEDERATION_CONFIG_TYPE)
                {
                    text = GetErrorString(req.m_nResCode);
                }
                // A manual sync reply shows its fixed text whatever the result code.
                if ((int)req.m_nSubCommand == (int)DEF_VALUE.FEDERATION_MANUAL_SYNC)
                {
                    text = lang.GetText("IDS_CMS_MANNUAL_SYNC");
                }

                // Replies with any other subcommand leave the text empty and show nothing.
                if (text != "")
                {
                    OneBtnMessageViewModel message_box = new OneBtnMessageViewModel();
                    message_box.Message = text;
                    message_box.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, message_box);
                    // Any shown message re-enables the add button that AddSiteExecute turns off
                    // when it sends a request.
                    IsAddSiteBtnEnabled = true;
                }
            }
        }

        /// <summary>
        /// Recomputes the status text in the new language. This also reruns the flag changes inside
        /// GetSelectedSiteStatus.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            SelectedSiteStatus = GetSelectedSiteStatus();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Returns an empty string when nothing is selected. A site in STATE_ERROR shows its error
        /// code translated by GetErrorString, or the generic error description when the code is 0,
        /// and editing is unlocked if both username and password are filled. Otherwise the local
        /// system gets an empty status and Apply enabled, and any other site gets its status
        /// description.
        /// </summary>
        private string GetSelectedSiteStatus()
        {
            string status = string.Empty;

            if (SelectedFerderationSite == null)
                return status;

            if (((FederationSiteInfo)SelectedFerderationSite.Unit).m_fedStatus == FederationStatus.STATE_ERROR)
            {
                if (((FederationSiteInfo)SelectedFerderationSite.Unit).m_nErrorCode == 0)
                {
                    status = GetStatusDescription(FederationStatus.STATE_ERROR);
                }
                else
                {
                    // The stored number is cast straight to RES_CODE, so a number with no mapping
                    // falls to the generic failure text.
                    status = GetErrorString((RES_CODE)((FederationSiteInfo)SelectedFerderationSite.Unit).m_nErrorCode);
                }

                if (!String.IsNullOrEmpty(((FederationSiteInfo)SelectedFerderationSite.Unit).m_strUsername) &&
                    !String.IsNullOrEmpty(((FederationSiteInfo)SelectedFerderationSite.Unit).m_strPassword))
                {
                    IsFederationSiteInformationEnabled = true;
                    IsNameAndDescriptionOptionsEnabled = true;
                    IsApplyBtnEnabled = true;
                }
            }
            else
            {
                // This branch compares the site's own UID with the local system GUID, while the
                // selection setter compares ParentUuid.
                if (SelectedFerderationSite.UID == DEF_VALUE.LOCAL_SYSTEM_GUID)
                {
                    status = string.Empty;
                    IsApplyBtnEnabled = true;
                }
                else
                {
                    status = GetStatusDescription(((FederationSiteInfo)SelectedFerderationSite.Unit).m_fedStatus);
                }
            }
            return status;
        }

        /// <summary>
        /// Maps a result code to a text key and returns that key's text in the current language.
        /// NO_ERROR gives the success text, any code not listed gives the generic federation
        /// failure text, and both delete-failure codes share one key.
        /// </summary>
        private string GetErrorString(RES_CODE nResCode)
        {
            string message = string.Empty;
            Language lang = Language.GetInstance();

            if (nResCode == RES_CODE.FEDERATION_ALREADY_FEDERATED)
            {
                message = "IDS_CMS_FEDERATION_ALREADY_FEDERATED";
            }
            else if (nResCode == RES_CODE.FEDERATION_JOB_CREATION_FAILED)
            {
                message = "IDS_CMS_FEDERATION_JOB_CREATION_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_JOB_DUPLICATE)
            {
                message = "IDS_CMS_FEDERATION_JOB_DUPLICATE";
            }
            else if (nResCode == RES_CODE.FEDERATION_JOB_MODIFICATION_FAILED)
            {
                message = "IDS_CMS_FEDERATION_JOB_MODIFICATION_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_DATA_PARSING_ERROR)
            {
                message = "IDS_CMS_FEDERATION_DATA_PARSING_ERROR";
            }
            else if (nResCode == RES_CODE.FEDERATION_SYNC_FAILED)
            {
                message = "IDS_CMS_FEDERATION_SYNC_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_DELETE_JOB_FAILED)
            {
                message = "IDS_CMS_FEDERATION_DELETE_SITE_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_FETCH_JOB_FAILED)
            {
                message = "IDS_CMS_FEDERATION_JOB_FETCH_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_SITE_NOT_AVAILABLE)
            {
                message = "IDS_CMS_FEDERATION_NO_SITE_INFO_AVAILABLE";
            }
            else if (nResCode == RES_CODE.FEDERATION_FAILED_TO_SAVE_DATA)
            {
                message = "IDS_CMS_FEDERATION_DATA_SAVE_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_FAILED_TO_ADD_SITE)
            {
                message = "IDS_CMS_FEDERATION_ADD_SITE_FAILED";
            }

            else if (nResCode == RES_CODE.FEDERATION_FAILED_TO_UPDATE_SITE)
            {
                message = "IDS_CMS_FEDERATION_UPDATE_SITE_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_FAILED_TO_DELETE_SITE)
            {
                message = "IDS_CMS_FEDERATION_DELETE_SITE_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_CYCLIC_DEPENDENCY)
            {
                message = "IDS_CMS_FEDERATION_CYCLIC_DEPENDENCY";
            }
            else if (nResCode == RES_CODE.FEDERATION_DUPLICATE_SITE)
            {
                message = "IDS_CMS_FEDERATION_DUPLICATE_SITE";
            }
            else if (nResCode == RES_CODE.FEDERATION_NOT_DIRECTLY_FEDERATED)
            {
                message = "IDS_CMS_FEDERATION_NOT_DIRECTLY_FEDERATED";
            }
            else if (nResCode == RES_CODE.FEDERATION_CURRENT_SYSTEM_IP)
            {
                message = "IDS_CMS_FEDERATION_CURRENT_SYSTEM_IP";
            }
            else if (nResCode == RES_CODE.FEDERATION_SYNC_JOB_ALREADY_ENABLED)
            {
                message = "IDS_CMS_FEDERATION_SYNC_JOB_ALREADY_ENABLED";
            }
            else if (nResCode == RES_CODE.FEDERATION_SYNC_JOB_ALREADY_PAUSED)
            {
                message = "IDS_CMS_FEDERATION_SYNC_JOB_ALREADY_PAUSED";
            }
            else if (nResCode == RES_CODE.FEDERATION_FAILED_TO_ADDCONSUMER)
            {
                message = "IDS_CMS_FEDERATION_ADDCONSUMER_FAILED";
            }

            else if (nResCode == RES_CODE.FEDERATION_SYNC_JOB_IN_PROGRESS)
            {
                message = "IDS_CMS_FEDERATION_SYNC_JOB_IN_PROGRESS";
            }
            else if (nResCode == RES_CODE.FEDERATION_INVALID_FEDERATED_SITE_RESPONSE)
            {
                message = "IDS_CMS_FEDERATION_INVALID_FEDERATED_SITE_RESPONSE";
            }

            else if (nResCode == RES_CODE.FEDERATION_SYSTEM_OID_UPDATED_FAILED)
            {
                message = "IDS_CMS_FEDERATION_SYSTEM_OID_UPDATED_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_CONNECTION_HOST_FAIL)
            {
                message = "IDS_CMS_FEDERATION_CONNECTION_HOST_FAIL";
            }
            else if (nResCode == RES_CODE.FEDERATION_EVENT_CONFIG_FAIL)
            {
                message = "IDS_CMS_FEDERATION_EVENT_CONFIG_FAIL";
            }
            else if (nResCode == RES_CODE.FEDERATION_INVALID_CHILD_UPADTE)
            {
                message = "IDS_CMS_FEDERATION_INVALID_CHILD_UPADTE";
            }
            else if (nResCode == RES_CODE.FEDERATION_JOB_ADDITION_FAILED)
            {
                message = "IDS_CMS_FEDERATION_JOB_ADDITION_FAILED";
            }
            else if (nResCode == RES_CODE.FEDERATION_SITE_ID_DIFFERENT)
            {
                message = "IDS_CMS_FEDERATION_SITE_ID_DIFFERENT";
            }

            else if (nResCode == RES_CODE.NO_WRONGID)
            {
                message = "IDS_CMS_POP_WRONG_ID";
            }
            else if (nResCode == RES_CODE.NO_NOTMATCH_PW)
            {
                message = "IDS_CMS_POP_NOTMATCH_PW";
            }
            else if (nResCode == RES_CODE.NO_USER_CONFLICT)
            {
                message = "IDS_CMS_POP_USER_CONFLICT";
            }
            else if (nResCode == RES_CODE.NO_MONTHCHECK)
            {
                message = "IDS_CMS_MSG_PWD_MONTH_CHECK";
            }
            else if (nResCode == RES_CODE.NO_INUSE_CONNECTION)
            {
                message = "IDS_CMS_MSG_INUSE_CONNECT";
            }
            else if (nResCode == RES_CODE.NO_ALREADY_CONNECTED)
            {
                message = "IDS_CMS_ALREADY_ADMINGROUP_LOGIN";
            }
            else if (nResCode == RES_CODE.NO_ERROR)
            {
                message = "IDS_CMS_SUCCEED";
            }
            else
            {
                message = "IDS_CMS_FEDERATION_FAILED";
            }

            return lang.GetText(message);
        }

        /// <summary>
        /// Add and delete notifications are handled the same way. Each reads the current site-info
        /// configs from the data center and passes them to the messenger's GetFederationUnitList.
        /// </summary>
        private void OnAddUnitList(Message message)
        {
            List<BaseConfig> list = m_DataCenter.GetConfigList(CONFIGURATION_TYPE.FEDERATION_SITE_INFO);
            messenger.GetFederationUnitList(list);
        }

        private void OnDeleteUnitList(Message message)
        {
            List<BaseConfig> list = m_DataCenter.GetConfigList(CONFIGURATION_TYPE.FEDERATION_SITE_INFO);
            messenger.GetFederationUnitList(list);
        }

        /// <summary>
        /// Three outcomes, decided by the unit's parent. A direct child of the local system with a
        /// non-empty Uuid can be deleted after a confirm dialog. A root site (empty parent) gets a
        /// cannot-delete notice. Any other site with a non-empty Uuid gets a notice naming it.
        /// </summary>
        private void DeleteSiteExecute()
        {
            if (SelectedFerderationSite == null)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                // Shown when Delete is pressed with nothing selected; the translated site word is
                // inserted into the template.
                messageViewModel.Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT2") as string, TranslationManager.Instance.Translate("IDS_CMS_SITE") as string);
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
                return;
            }

            if (SelectedFerderationSite.Unit.ParentUuid == DEF_VALUE.LOCAL_SYSTEM_GUID
                && SelectedFerderationSite.Unit.Uuid != Guid.Empty)
            {
                TwoBtnMessageViewModel modal_message = new TwoBtnMessageViewModel
                {
                    Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE"),
                    MessageType = IMAGE_TYPE.WARNING_ICON
                };

                // Only a true dialog result continues to the delete request.
                if (!dialog.ShowDialog(this, modal_message).Value)
                    return;

                configMan.RequestCall(REQ_TYPE.MSG_DELETE_REQUEST,
                                      (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE,
                                      new List<BaseObj>() { SelectedFerderationSite.Unit });

                // Registered after sending, so the next list message rebuilds the tree.
                messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationUnitList);
            }
            else if (SelectedFerderationSite.Unit.ParentUuid == Guid.Empty)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_DEL_SITE") as string, TranslationManager.Instance.Translate("IDS_CMS_SITE") as string);
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
            }
            else if (SelectedFerderationSite.Unit.ParentUuid != Guid.Empty
                && SelectedFerderationSite.Unit.Uuid != Guid.Empty)
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = string.Format(Language.GetInstance().GetText("IDS_CMS_CANNOT_DELETE_SITE"), SelectedFerderationSite.BaseConfig.Name);
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
            }
        }

        /// <summary>
        /// Validates the add-site form before checking the selection, so an invalid form is
        /// reported even when no site is selected. A selection is required, but the request carries
        /// only a new FederationSiteInfo with empty Guids built from the form.
        /// </summary>
        private void AddSiteExecute()
        {
            if (!ValidationCheck(FederatedModel))
                return;

            if (SelectedFerderationSite == null)
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            // Stays off until OnResponse shows a message, SelectNewFederationSite opens the form
            // again, or OnClose runs.
            IsAddSiteBtnEnabled = false;
            FederationSiteInfo info = new FederationSiteInfo(Guid.Empty, Guid.Empty);
            info.Name = FederatedModel.Name;
            info.Description = FederatedModel.Description;
            info.m_strServerIP = FederatedModel.Address;
            // ValidationCheck has already confirmed that PortNo parses as a uint no greater than
            // 65535, so this conversion succeeds.
            info.m_nPortNum = Convert.ToUInt32(FederatedModel.PortNo);
            info.m_strUsername = FederatedModel.Username;
            info.m_strPassword = FederatedModel.Password;

            configMan.RequestCall(REQ_TYPE.MSG_ADD_REQUEST,
                (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE,
                    new List<BaseObj>() { info });
            messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationUnitList);
            // Clears the form by replacing the model with one built on a blank site.
            FederationSiteInfo federatedSite = new FederationSiteInfo(Guid.Empty, Guid.Empty);
            FederatedModel = new FederationConfigurationModel(federatedSite);
        }

        /// <summary>
        /// Sends a manual sync control request for the selected unit. OnResponse always answers it
        /// with the fixed manual sync text.
        /// </summary>
        private void ManualSynExecute()
        {
            if (SelectedFerderationSite == null)
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            configMan.RequestCall(REQ_TYPE.MSG_CONTROL_REQUEST,
                                (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_MANUAL_SYNC,
                                    new List<BaseObj>() { SelectedFerderationSite.Unit });

            messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationUnitList);
            

        }

        /// <summary>
        /// Opens the add-site view only when a root site (empty ParentUuid) is selected; otherwise
        /// it collapses the view and says why. Opening the view starts with a blank form and locks
        /// delete, site view, the popup button and Apply until OnClose.
        /// </summary>
        private void SelectNewFederationSite()
        {
            if (SelectedFerderationSite == null)
            {
                IsAddSiteViewVisible = Visibility.Collapsed;
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = Language.GetInstance().GetText("IDS_CMS_FEDERATION_SELECT_SITE");
                message.MessageType = IMAGE_TYPE.INFO_ICON;
                dialog.ShowDialog(this, message);
            }
            else if (SelectedFerderationSite.ParentUuid != Guid.Empty)
            {
                IsAddSiteViewVisible = Visibility.Collapsed;
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = Language.GetInstance().GetText("IDS_CMS_FEDERATION_SELECT_PARENT_SITE");
                message.MessageType = IMAGE_TYPE.INFO_ICON;
                dialog.ShowDialog(this, message);
            }
            else
            {
                IsDeleteBtnEnabled = false;
                IsSiteInformationViewEnabled = false;
                IsAddSitePopupBtnEnabled = false;
                IsAddSiteBtnEnabled = true;
                IsApplyBtnEnabled = false;
                IsAddSiteViewVisible = Visibility.Visible;
                FederationSiteInfo federatedSite = new FederationSiteInfo(Guid.Empty, Guid.Empty);
                FederatedModel = new FederationConfigurationModel(federatedSite);
            }
        }

        /// <summary>
        /// Validation runs only when the model's SiteGUID is not Guid.Empty; a site with an empty
        /// SiteGUID goes straight on. The model's fields are then copied onto the selected unit,
        /// and the unit is sent in an update request.
        /// </summary>
        private void ApplyFederationSiteModification()
        {
            if (SelectedFederatedModel.SiteGUID != Guid.Empty )
            {
                if (!ValidationCheck(SelectedFederatedModel))
                    return;
            }
            if (SelectedFerderationSite == null)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = string.Format(TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT2") as string, TranslationManager.Instance.Translate("IDS_CMS_SITE") as string);
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
                return;
            }
            // The interval is written only while auto-sync is on. Switching auto-sync off keeps
            // the last stored interval while isEnabled below becomes false.
            if (IsAutoSyncEnabled)
            {
                ((FederationSiteInfo)SelectedFerderationSite.Unit).syncObj.timeInterval = GetTimeInterval(SelectedAutoSyncTimeIntervalIndex);
            }
            
            // Name and description go onto BaseConfig, and the remaining fields onto the
            // FederationSiteInfo cast of the same unit.
            SelectedFerderationSite.BaseConfig.Name = SelectedFederatedModel.Name;
            SelectedFerderationSite.BaseConfig.Description = SelectedFederatedModel.Description;
            ((FederationSiteInfo)SelectedFerderationSite.Unit).m_strServerIP = SelectedFederatedModel.Address;
            ((FederationSiteInfo)SelectedFerderationSite.Unit).m_nPortNum = Convert.ToUInt32(SelectedFederatedModel.PortNo);
            ((FederationSiteInfo)SelectedFerderationSite.Unit).m_strUsername = SelectedFederatedModel.Username;
            ((FederationSiteInfo)SelectedFerderationSite.Unit).m_strPassword = SelectedFederatedModel.Password;
            ((FederationSiteInfo)SelectedFerderationSite.Unit).syncObj.isEnabled = IsAutoSyncEnabled;

            configMan.RequestCall(REQ_TYPE.MSG_UPDATE_REQUEST,
                                      (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE,
                                      new List<BaseObj>() { SelectedFerderationSite.Unit });

            messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationUnitList);
        }

        /// <summary>
        /// Restores the buttons and site view that SelectNewFederationSite switched off.
        /// </summary>
        private void OnClose()
        {
            IsDeleteBtnEnabled = true;
            IsSiteInformationViewEnabled = true;
            IsAddSitePopupBtnEnabled = true;
            IsAddSiteBtnEnabled = true;
            IsApplyBtnEnabled = true;
        }

        /// <summary>
        /// Requests the configuration again with an empty object list and waits for the next list
        /// message. Under OnResponse's rules, this control reply shows a dialog even on success.
        /// </summary>
        private void OnRefreshSite()
        {
            configMan.RequestCall(REQ_TYPE.MSG_CONTROL_REQUEST,
                                      (SUB_REQ_TYPE)DEF_VALUE.FEDERATION_CONFIG_TYPE,
                                      new List<BaseObj>());
            messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationUnitList);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Checks run in order, and only the first failure is reported in a warning dialog. For
        /// example, name "A B" fails on the space before the address is checked, and port "65536"
        /// fails the range check while "0" passes. A username without a password, or a password
        /// without a username, is rejected; both empty is accepted.
        /// </summary>
        private bool ValidationCheck(FederationConfigurationModel federationModel)
        {
            string message = "";
            bool success = true;
            uint port;

            if (string.IsNullOrEmpty(federationModel.Name))
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_FAVORITE_INPUTNAME") as string;
            }
            else if (federationModel.Name.Contains(' '))
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_MSG_NAME_CANNOT_BLANK") as string;
            }
            else if (string.IsNullOrEmpty(federationModel.Address))
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_IP") as string;
            }
            else if (!CMCommUtil.IsValidIP(federationModel.Address))
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR") as string;
            }
            else if (string.IsNullOrEmpty(federationModel.PortNo))
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER") as string;
            }
            else if (!uint.TryParse(federationModel.PortNo, out port) || port > 65535)
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT") as string;
            }
            else if (!string.IsNullOrEmpty(federationModel.Username) && string.IsNullOrEmpty(federationModel.Password))
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_POP_REQUEST_PW") as string;
            }
            else if (string.IsNullOrEmpty(federationModel.Username) && !string.IsNullOrEmpty(federationModel.Password))
            {
                success = false;
                message = TranslationManager.Instance.Translate("IDS_CMS_POP_REQUEST_ID") as string;
            }

            if (!success)
            {
                OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
                messageViewModel.Message = message;
                messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageViewModel);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches on the decimal text of the value: 10, 30, 60, 1440, 4320 and 10080 map to
        /// indexes 0 to 5, and anything else maps to 1.
        /// </summary>
        private int GetTimeIntervalIndex(long timeInterval)
        {
            switch(timeInterval.ToString())
            {
                case "10":
                    return 0;
                case "30":
                    return 1;
                case "60":
                    return 2;
                case "1440":
                    return 3;
                case "4320":
                    return 4;
                case "10080":
                    return 5;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Inverse of GetTimeIntervalIndex for indexes 0 to 5. Any other index returns 30, which
        /// matches the fallback index 1.
        /// </summary>
        private long GetTimeInterval(int index)
        {
            switch (index)
            {
                case 0:
                    return 10;
                case 1:
                    return 30;
                case 2:
                    return 60;
                case 3:
                    return 1440;
                case 4:
                    return 4320;
                case 5:
                    return 10080;
                default:
                    return 30;
            }
        }

        /// <summary>
        /// Uses the same status wording as the static helper on FederationApprovalViewModel.
        /// </summary>
        private string GetStatusDescription(FederationStatus status)
        {
            return FederationApprovalViewModel.GetStatusDescription(status);
        }

        #endregion
    }
}
