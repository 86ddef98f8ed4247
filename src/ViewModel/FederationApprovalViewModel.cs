/*
 * Drives a WPF view where an operator approves, rejects or deletes site federation requests.
 * StartService registers message handlers and asks the configuration service for two lists:
 * pending requests and federation events. Incoming request units are turned into
 * FederationApprovalModel rows and bound through ListOfFederatingSiteInfo. Picking a row in
 * SelectedSite sets which buttons are enabled and which panels show. Each approve, reject or
 * delete sends a CMD_MODIFY request and registers a handler to reload the list. OnResponse then
 * shows a success or error dialog and updates the selected row's status text and color.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommonLib.Communication;
using System.ComponentModel;
using CommonLib.Channels;
using CommonLib.Control;
namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// A single shared instance is reached through Instance, because the constructor is private.
    /// The view binds to the Is*Enabled and Is*Visible flags, the SelectedSite* strings and the
    /// command properties, and each setter raises a property change so the binding refreshes.
    /// </summary>
    public class FederationApprovalViewModel : ConfigViewModel
    {
        #region Properties

        /// <summary>
        /// Services resolved from the application container in the constructor; every command and
        /// handler below goes through them, so they must be set before StartService runs.
        /// </summary>
        private ConfigurationManager.Interface.IConfigurationMan configMan = null;
        private ConfigurationManager.Interface.IMessengerService messenger = null;
        private ConfigurationManager.Interface.IDialogService dialog = null;
        /// <summary>
        /// Backing field for the lazily created singleton returned by Instance.
        /// </summary>
        private static FederationApprovalViewModel instance = null;
        /// <summary>
        /// Dispatcher of whichever thread first reads Instance, because it is captured with
        /// Dispatcher.CurrentDispatcher inside the constructor.
        /// </summary>
        private Dispatcher mainThreadDispatcher = null;
        /// <summary>
        /// Backing list for ListOfFederatingSiteInfo; OnGetFederationRequestList replaces it on
        /// every reload, and OnResponse and OnChangeLanguage re-sort or copy it.
        /// </summary>
        private List<FederationApprovalModel> listOfFederatingSiteInfo;
        private string selectedSiteName;
        private string selectedSiteStatus;
        private string selectedSiteNote;
        private FederationApprovalModel selectedSite;
        /// <summary>
        /// Button and panel state flags; they are reset by StartService and recomputed by the
        /// SelectedSite setter and by a successful response in OnResponse.
        /// </summary>
        private bool isApprovalViewEnabled;
        private bool isApproveBtnEnabled;
        private bool isRejectBtnEnabled;
        private bool isDeleteBtnEnabled;
        private Visibility isEventListVisible;
        private bool isApplyBtnEnabled;
        private Visibility isNoteVisible;

        
        #endregion

        #region Constructor

        //Initialize the instances
        private FederationApprovalViewModel()
        {
            // Resolving through App.GetContainer() ties construction to the container setup, so
            // Instance must not be read before the container holds these three registrations.
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
           
            messenger = App.GetContainer().Resolve<IMessengerService>();

            dialog = App.GetContainer().Resolve<IDialogService>();
            // The captured dispatcher belongs to the constructing thread, so the first access to
            // Instance decides which thread it refers to.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }
        #endregion

        #region Commands
        /// <summary>
        /// A new RelayCommand is built on each read of the property, so the view gets a fresh
        /// command object every time it re-reads the binding.
        /// </summary>
        public System.Windows.Input.ICommand ApproveCommand
        {
            get { return new RelayCommand(OnApprove); }
        }

        #endregion

        #region Command Methods
        /// <summary>
        /// Approves the selected request. With no selection it shows a warning and sends nothing;
        /// otherwise it marks the underlying unit Approved and sends it as a modify request.
        /// </summary>
        private void OnApprove()
        {
            // Guard that blocks the modify call when no row is selected; the warning text comes
            // from the language table.
            if (SelectedSite == null)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else
            {
                (SelectedSite.Unit as FederationSiteRequestInfo).m_fedStatus = FederationStatus.Approved;
                // The whole unit is sent with its status set to Approved on the line above; the
                // service's answer comes back through OnResponse.
                configMan.RequestCall(REQ_TYPE.CMD_MODIFY, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { SelectedSite.Unit });
                // Registers a one-shot reload. OnGetFederationRequestList deregisters this same
                // "GetFederationUnitList" topic when it finishes, so each approval adds at most
                // one pending reload.
                messenger.Messenger.Register<ConfigurationManager.Infrastructure.Message>("GetFederationUnitList", OnGetFederationRequestList);
            }
        }
        #endregion

        #region Collection of Data
        /// <summary>
        /// Rebuilds the site list from a message payload of BaseObj items. It keeps only exact
        /// FederationSiteRequestInfo instances, copies their fields into new
        /// FederationApprovalModel rows, and publishes the rows newest first.
        /// </summary>
        private void OnGetFederationRequestList(ConfigurationManager.Infrastructure.Message message)
        {
            // The payload is cast directly, so a message whose payload is not an
            // IEnumerable<BaseObj> throws here.
            IEnumerable<BaseObj> originalData = (IEnumerable<BaseObj>)message.Payload;

            List<Type> typeFilter = new List<Type>
            {
                typeof(FederationSiteRequestInfo),
            };

            // The filter compares GetType() for equality, so subclasses of
            // FederationSiteRequestInfo are dropped. Items are first ordered by Uuid and later
            // re-sorted by Updatedtime, so Uuid order only settles ties between equal update
            // times.
            IEnumerable<UnitModel> unitList = originalData.OrderBy(e => e.Uuid).Where(e => typeFilter.Exists(t => t == (e as BaseConfig).GetType()))
                                          .Select(e => new UnitModel(e as BaseConfig));
            List<UnitModel> Units = unitList.ToList<UnitModel>();
           // A new list replaces the old one, so rows from an earlier load are not kept.
           listOfFederatingSiteInfo = new List<FederationApprovalModel>();
            foreach (UnitModel unit in Units)
            {
                // A fresh FederationSiteRequestInfo is passed to the model constructor; the
                // displayed values are then copied one by one from the received unit below.
                FederationSiteRequestInfo fedSite = new FederationSiteRequestInfo();
                FederationApprovalModel fedSiteModel = new FederationApprovalModel(fedSite);

                fedSiteModel.Name = (unit.Unit as FederationSiteRequestInfo).Name;
                fedSiteModel.SiteIP = (unit.Unit as FederationSiteRequestInfo).m_ip;
                fedSiteModel.Description = (unit.Unit as FederationSiteRequestInfo).Description;
                fedSiteModel.FederationStatus = (unit.Unit as FederationSiteRequestInfo).m_fedStatus;
                // Status holds localized text taken from the raw FederationStatus value, which is
                // stored on the line above; OnChangeLanguage re-translates it from that stored
                // value.
                fedSiteModel.Status = GetStatusDescription(fedSiteModel.FederationStatus);
                fedSiteModel.Id = (unit.Unit as FederationSiteRequestInfo).m_id;
                fedSiteModel.UUId = (unit.Unit as FederationSiteRequestInfo).Uuid.ToString();
                fedSiteModel.IP = (unit.Unit as FederationSiteRequestInfo).m_ip;
                fedSiteModel.Requestorid = (unit.Unit as FederationSiteRequestInfo).m_requestorid;
                fedSiteModel.Createdtime = (unit.Unit as FederationSiteRequestInfo).m_createdtime;
                fedSiteModel.Updatedtime = (unit.Unit as FederationSiteRequestInfo).m_updatedtime;
               fedSiteModel.Note = (unit.Unit as FederationSiteRequestInfo).m_note;
              // The color is stored as a name string such as "Green" or "Red", chosen by
              // GetStatusColor.
              fedSiteModel.StatusColor = GetStatusColor((unit.Unit as FederationSiteRequestInfo).m_fedStatus);
             listOfFederatingSiteInfo.Add(fedSiteModel);
            }
            // Sorting is stable, so two rows with equal Updatedtime keep their Uuid order. Going
            // through the property setter raises ListOfFederatingSiteInfo so the view redraws.
            ListOfFederatingSiteInfo = listOfFederatingSiteInfo.OrderByDescending(x => x.Updatedtime).ToList();

            // Removes the handler for the "GetFederationUnitList" topic, which makes each
            // registration made by approve, reject or delete fire only once.
            messenger.Messenger.DeRegister("GetFederationUnitList", new Action<ConfigurationManager.Infrastructure.Message>(OnGetFederationRequestList));

        }
        #endregion
        #region Response
        /// <summary>
        /// Handles the service's reply to a request. Only CMD_DELETE and CMD_MODIFY replies are
        /// handled, and only for three sub-commands; every other reply is ignored silently.
        /// </summary>
        private void OnResponse(ConfigurationManager.Infrastructure.Message message)
        {
            // The payload must be a RequestObj, because the cast is not checked.
            RequestObj subscribe = (RequestObj)message.Payload;
            Language language = Language.GetInstance();
            if (subscribe.m_nCommand == REQ_TYPE.CMD_DELETE || subscribe.m_nCommand == REQ_TYPE.CMD_MODIFY)
            {
                // Holds the language key that picks the dialog text; each case in the switch sets
                // it.
                String strMsgDispText = "";
                if (subscribe.m_nSubCommand == SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE || subscribe.m_nSubCommand == SUB_REQ_TYPE.URREQUEST_MODIFY || subscribe.m_nSubCommand == SUB_REQ_TYPE.GET_FEDERATION_EVENT_LIST)
                {
                    // Success shows a confirmation and updates the selected row. Each listed
                    // failure code maps to a message key, and that key is shown after the switch.
                    switch (subscribe.m_nResCode)
                    {
                        case RES_CODE.Success:
                            {
                                // The success dialog uses the same warning icon as the error
                                // dialogs.
                                strMsgDispText = "IDS_CMS_SUCCEED";
                                OneBtnMessageViewModel vmBtnMessageViewModel = new OneBtnMessageViewModel();
                                vmBtnMessageViewModel.Message = language.GetText(strMsgDispText);
                                vmBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, vmBtnMessageViewModel);
                                // Only a reply to a federation request change refreshes the
                                // selected row, and it reads the new status from the first item
                                // returned.
                                if (subscribe.m_nSubCommand == SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE)
                                {
                                    // Reads m_lstData[0], so the reply must carry at least one
                                    // FederationSiteRequestInfo item and a row must still be
                                    // selected; otherwise this line throws.
                                    SelectedSite.Status = GetStatusDescription((subscribe.m_lstData[0] as FederationSiteRequestInfo).m_fedStatus);
                                    SelectedSite.StatusColor = GetStatusColor((subscribe.m_lstData[0] as FederationSiteRequestInfo).m_fedStatus);
                                    // Approved shows the event list and enables delete; any other
                                    // status hides the events and shows the note panel, the same
                                    // states the SelectedSite setter sets.
                                    if (selectedSite.FederationStatus == FederationStatus.Approved)
                                    {
                                        IsEventListVisible = Visibility.Visible;
                                        IsDeleteBtnEnabled = true;
                                        IsNoteVisible = Visibility.Collapsed;
                                    }
                                    else
                                    {
                                        IsEventListVisible = Visibility.Collapsed;
                                        IsDeleteBtnEnabled = false;
                                        IsNoteVisible = Visibility.Visible;
                                    }
                                    // Assigning a newly sorted copy raises
                                    // ListOfFederatingSiteInfo, so the changed status text and
                                    // color show in the list.
                                    ListOfFederatingSiteInfo = listOfFederatingSiteInfo.OrderByDescending(x => x.Updatedtime).ToList();
                                    // After a decision the request can't be approved or rejected
                                    // again from this view, so both buttons are turned off.
                                    IsApproveBtnEnabled = false;
                                    IsRejectBtnEnabled = false;
                                    SelectedSiteNote = SelectedSite.Note;
                                    SelectedSiteStatus = SelectedSite.Status;
                                }

                                // Runs only for a CMD_DELETE reply about a federation request, and
                                // returns the row to the Default status with its own text and
                                // color.
                                if (subscribe.m_nSubCommand == SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE && subscribe.m_nCommand == CommonLib.REQ_TYPE.CMD_DELETE)
                                {
                                    SelectedSite.FederationStatus = FederationStatus.Default;
                                    SelectedSite.Status = GetStatusDescription(FederationStatus.Default);
                                    SelectedSite.StatusColor = GetStatusColor(FederationStatus.Default);
                                    IsEventListVisible = Visibility.Collapsed;
                                }
                            }
                            break;
                        // Each failure code below only picks a message key. Two codes,
                        // FederationDeleteFailed and FederationDeleteSiteFailed, share the key
                        // IDS_CMS_FEDERATION_DELETE_SITE_FAILED.
                        case RES_CODE.FederationAlreadyFederated:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_ALREADY_FEDERATED";
                            }
                            break;
                        case RES_CODE.FederationJobCreationFailure:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_JOB_CREATION_FAILED";
                            }
                            break;
                        case RES_CODE.FederationJobDuplicateCreation:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_JOB_DUPLICATE";
                            }
                            break;
                        case RES_CODE.FederationJobModificationFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_JOB_MODIFICATION_FAILED";
                            }
                            break;
                        case RES_CODE.FederationDataParsingError:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_DATA_PARSING_ERROR";
                            }
                            break;
                        case RES_CODE.FederationSyncFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_SYNC_FAILED";
                            }
                            break;
                        case RES_CODE.FederationDeleteFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_DELETE_SITE_FAILED";
                            }
                            break;
                        case RES_CODE.FederationJobFetchFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_JOB_FETCH_FAILED";
                            }
                            break;
                        case RES_CODE.FederatingSitesInfoNotAvailable:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_NO_SITE_INFO_AVAILABLE";
                            }
                            break;
                        case RES_CODE.FederationSaveFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_DATA_SAVE_FAILED";
                            }
                            break;
                        case RES_CODE.FederationAddSiteFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_ADD_SITE_FAILED";
                            }
                            break;
                        case RES_CODE.FederationUpdateSiteFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_UPDATE_SITE_FAILED";
                            }
                            break;
                        case RES_CODE.FederationDeleteSiteFailed:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_DELETE_SITE_FAILED";
                            }
                            break;
                        case RES_CODE.FederationCyclicDependency:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_CYCLIC_DEPENDENCY";
                            }
                            break;
                        case RES_CODE.FederationDuplicateSiteInModification:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_DUPLICATE_SITE";
                            }
                            break;
                        case RES_CODE.FederationNotDirectlyFederated:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_NOT_DIRECTLY_FEDERATED";
                            }
                            break;
                        case RES_CODE.FederationCurrentSystemIp:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_CURRENT_SYSTEM_IP";
                            }
                            break;
                        case RES_CODE.FederationSyncJobAlreadyEnabled:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_SYNC_JOB_ALREADY_ENABLED";
                            }
                            break;
                        case RES_CODE.FederationSyncJobAlreadyPaused:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_SYNC_JOB_ALREADY_PAUSED";
                            }
                            break;
                        case RES_CODE.FederationAddConsumerFailure:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_ADDCONSUMER_FAILED";
                            }
                            break;
                        case RES_CODE.FederationSynJobInProgress:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_SYNC_JOB_IN_PROGRESS";
                            }
                            break;
                        case RES_CODE.FederationSynJobInvalidResponse:
                            {
                                strMsgDispText = "IDS_CMS_FEDERATION_INVALID_FEDERATED_SITE_RESPONSE";
                            }
                            break;
                    }
                    // Every non-success code gets a dialog. A code with no case above still opens
                    // one, using the key left as the empty string set earlier.
                    if (subscribe.m_nResCode != RES_CODE.Success)
                    {
                        OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                        oneBtnMessageViewModel.Message = language.GetText(strMsgDispText);
                        oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, oneBtnMessageViewModel);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Rejects the selected request after a confirmation dialog that has a note box. Cancelling
        /// leaves the request unchanged and sends nothing.
        /// </summary>
        private void OnReject()
        {

            // With no selection it shows a warning and returns before any dialog or request.
            if (SelectedSite == null)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
                return;
            }
            TwoBtnMessageViewModel twoBtnMessageViewModel = new TwoBtnMessageViewModel();
            twoBtnMessageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_FEDERATION_REJECT_SELECT_SITE");
            twoBtnMessageViewModel.MessageType = IMAGE_TYPE.INFO_ICON;
            twoBtnMessageViewModel.IsNoteTextBoxVisible = Visibility.Visible;
            // Reads .Value from the dialog result, so the dialog service must return a non-null
            // bool.
            if (dialog.ShowDialog(this, twoBtnMessageViewModel).Value)
            {
                // The note typed into the dialog is copied onto the row before the request is
                // sent.
                SelectedSite.Note = twoBtnMessageViewModel.Note;
                (SelectedSite.Unit as FederationSiteRequestInfo).m_fedStatus = FederationStatus.Rejected;
                // Sends the unit with status Rejected as a modify request, as approval does; the
                // outcome arrives through OnResponse.
                configMan.RequestCall(REQ_TYPE.CMD_MODIFY, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { SelectedSite.Unit });
                 // Registers the same one-shot reload as OnApprove.
                 messenger.Messenger.Register<ConfigurationManager.Infrastructure.Message>("GetFederationUnitList", OnGetFederationRequestList);

            }

        }
        /// <summary>
        /// Handler for ApplyEventModificationCommand. With no site selected it shows the
        /// select-site warning and returns; with a site selected it does nothing.
        /// </summary>
        private void ApplyEventModification()
        {

            if (SelectedSite == null)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
                return;
            }

        }

        /// <summary>
        /// Deletes the selected federation after confirmation by setting its status back to
        /// Default. It sends CMD_MODIFY, not CMD_DELETE, so the reply takes the
        /// URREQUEST_HANDLE_FEDE modify path in OnResponse.
        /// </summary>
        private void OnDelete()
        {
            // Same no-selection guard as approve and reject.
            if (SelectedSite == null)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
                return;
            }
            TwoBtnMessageViewModel twoBtnMessageViewModel = new TwoBtnMessageViewModel();
            twoBtnMessageViewModel.Message = Language.GetInstance().GetText("IDS_CMS_MSG_DELETE_SITE");
            twoBtnMessageViewModel.MessageType = IMAGE_TYPE.INFO_ICON;
            twoBtnMessageViewModel.IsNoteTextBoxVisible = Visibility.Visible;
            // Cancelling the confirmation sends nothing and leaves the row as it was.
            if (dialog.ShowDialog(this, twoBtnMessageViewModel).Value)
            {
                SelectedSite.Note = twoBtnMessageViewModel.Note;
                (SelectedSite.Unit as FederationSiteRequestInfo).m_fedStatus = CommonLib.FederationStatus.Default;
                // The unit carries status Default; the modify call on the next line is the only
                // request sent.
                configMan.RequestCall(REQ_TYPE.CMD_MODIFY, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { SelectedSite.Unit });
                // Registers the one-shot list reload after the delete request.
                messenger.Messenger.Register<ConfigurationManager.Infrastructure.Message>("GetFederationUnitList", OnGetFederationRequestList);

            }
        }

        /// <summary>
        /// Turns a payload of federation events into EventInfoModel rows and hands them to the
        /// messenger with SetEventList, ordered by event code.
        /// </summary>
        void OnGetFederationEventList(ConfigurationManager.Infrastructure.Message message)
        {
            IEnumerable<BaseObj> originalData = (IEnumerable<BaseObj>)message.Payload;

            List<Type> typeFilter = new List<Type>
            {
                typeof(FederationEventInfo),
            };

            // The ordering key casts each item with as FederationEventInfo before the type filter
            // runs, so the payload must hold only event items. A null from the cast would throw
            // when its code is read.
            IEnumerable<UnitModel> unitList = originalData.OrderBy(e => (e as FederationEventInfo).fedevent_code).Where(e => typeFilter.Exists(t => t == (e as BaseConfig).GetType()))
                                          .Select(e => new UnitModel(e as BaseConfig));
            List<UnitModel> Units = unitList.ToList<UnitModel>();
            List<ConfigurationManager.Model.EventInfoModel> eventInfoList = new List<ConfigurationManager.Model.EventInfoModel>();

            // One EventTable serves every item in the loop to look up the text for each code.
            EventTable eventTable = new EventTable();

            foreach (UnitModel unit1 in Units)
            {
                ConfigurationManager.Model.EventInfoModel eventInfoItem = new ConfigurationManager.Model.EventInfoModel();
                // The raw code becomes the row's integer EventCode, and the same code, cast to
                // LOG_TYPE, looks up the text.
                eventInfoItem.EventCode = Convert.ToInt32((unit1.Unit as FederationEventInfo).fedevent_code);
                eventInfoItem.LogType = (unit1.Unit as FederationEventInfo).fedevent_type;
                eventInfoItem.EventDescription = eventTable.GetDefaultEventDescription((LOG_TYPE)((unit1.Unit as FederationEventInfo).fedevent_code));
                // The event status is converted with Convert.ToBoolean into the row's action flag.
                eventInfoItem.BEventAction = Convert.ToBoolean((unit1.Unit as FederationEventInfo).fedevent_status);
                // Fallback chain for the text: the default description, then the default name,
                // then the LOG_TYPE enum name. For example, a code with neither text shows its
                // enum member name, or the bare number if LOG_TYPE has no member for it.
                if (eventInfoItem.EventDescription == "")
                {
                    eventInfoItem.EventDescription = eventTable.GetDefaultEventName((LOG_TYPE)((unit1.Unit as FederationEventInfo).fedevent_code));
                    if (eventInfoItem.EventDescription == "")
                    {
                        eventInfoItem.EventDescription = ((LOG_TYPE)(unit1.Unit as FederationEventInfo).fedevent_code).ToString();
                    }
                }
                eventInfoList.Add(eventInfoItem);
            }

            // The whole list is handed over at once, after the loop ends.
            messenger.SetEventList(eventInfoList);
        }

        /// <summary>
        /// Re-translates the status text after a language change. It only updates rows already
        /// loaded; the raw FederationStatus on each row is the source.
        /// </summary>
        private void OnChangeLanguage(ConfigurationManager.Infrastructure.Message message)
        {
            // Before the first load there are no rows, so there is nothing to translate.
            if (listOfFederatingSiteInfo == null)
                return;
            foreach (FederationApprovalModel item in listOfFederatingSiteInfo)
            {
                item.Status = GetStatusDescription(item.FederationStatus);
            }
            // A new list instance with the same rows is assigned so the property change makes
            // bound views re-read the updated Status strings.
            ListOfFederatingSiteInfo = new List<FederationApprovalModel>(listOfFederatingSiteInfo);
            if (SelectedSite != null)
            {
                // The detail panel's status text is separate from the row, so it is refreshed on
                // its own.
                SelectedSiteStatus = GetStatusDescription(this.SelectedSite.FederationStatus);
            }
        }

        /// <summary>
        /// Maps a status to a System.Drawing color name: Approved gives "Green", Pending "Blue",
        /// Rejected "Red", and anything else, including Default and Status_Failure, "Black".
        /// </summary>
        private string GetStatusColor(FederationStatus status)
        {
            if (status == FederationStatus.Approved)
                return System.Drawing.Color.Green.Name;
            else if (status == FederationStatus.Pending)
                return System.Drawing.Color.Blue.Name;
            else if (status == FederationStatus.Rejected)
                return System.Drawing.Color.Red.Name;
            else
                return System.Drawing.Color.Black.Name;
        }

        #region InterFace Methods

        /// <summary>
        /// Starts the page. Handlers are registered before the two fetch calls so a reply to either
        /// fetch finds its handler. The detail fields and button flags are then reset so nothing
        /// shows as selected.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<ConfigurationManager.Infrastructure.Message>("GetFederationRequestList", OnGetFederationRequestList);
            messenger.Messenger.Register<ConfigurationManager.Infrastructure.Message>("GetFederationEventList", OnGetFederationEventList);
            messenger.Messenger.Register<ConfigurationManager.Infrastructure.Message>("ChangeLanguage", OnChangeLanguage);
            messenger.Messenger.Register<ConfigurationManager.Infrastructure.Message>("OnResponse", OnResponse);
            // Fetches the request list; its data arrives on "GetFederationRequestList" and is
            // handled by OnGetFederationRequestList.
            configMan.RequestCall(REQ_TYPE.CMD_FETCH, SUB_REQ_TYPE.URREQUEST_HANDLE_FEDE, new List<BaseObj> { });
            // Fetches the event list, which OnGetFederationEventList receives.
            configMan.RequestCall(REQ_TYPE.CMD_FETCH, SUB_REQ_TYPE.GET_FEDERATION_EVENT_LIST, new List<BaseObj> { });
            // The selection text and flags are cleared, but SelectedSite itself is not reset here.
            SelectedSiteName = string.Empty;
            SelectedSiteStatus = string.Empty;
            SelectedSiteNote = string.Empty;
            IsApprovalViewEnabled = false;
            IsApproveBtnEnabled = false;
            IsRejectBtnEnabled = false;
            IsDeleteBtnEnabled = false;
            IsEventListVisible = Visibility.Collapsed;
            IsNoteVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// Always reports that there are no unsaved changes.
        /// </summary>
        public override bool CheckModification()
        {
             return false;
       }

        /// <summary>
        /// Removes this instance's messenger registrations, so no list reload, response or language
        /// change reaches the view model after the page stops.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        #endregion

        #region Button Visibility
        /// <summary>
        /// Visibility of the note panel; it is shown for rejected, default and other non-approved
        /// rows and hidden for approved ones.
        /// </summary>
        public Visibility IsNoteVisible
        {
            get
            {
                return isNoteVisible;
            }
            set
            {
                isNoteVisible = value;
                RaisePropertyChanged("IsNoteVisible");
            }
        }
        /// <summary>
        /// Visibility of the event list; only an Approved selection makes it Visible.
        /// </summary>
        public Visibility IsEventListVisible
        {
            get
            {
                return isEventListVisible;
            }
            set
            {
                isEventListVisible = value;
                RaisePropertyChanged("IsEventListVisible");
            }
        }
         
        /// <summary>
        /// Delete is enabled only while the selected row is Approved, once the SelectedSite setter
        /// has finished.
        /// </summary>
        public bool IsDeleteBtnEnabled
        {
            get
            {
                return isDeleteBtnEnabled;
            }
            set
            {
                isDeleteBtnEnabled = value;
                RaisePropertyChanged("IsDeleteBtnEnabled");
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Lazily creates the single instance on first read. The check and create are not locked,
        /// so the first read is expected to happen on one thread.
        /// </summary>
        public static FederationApprovalViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new FederationApprovalViewModel();
                return instance;
            }
        }
        
        /// <summary>
        /// To Bind Apply Event Modification command
        /// </summary>
        public ICommand ApplyEventModificationCommand
        {
            // Each read builds a new RelayCommand bound to ApplyEventModification.
            get { return new RelayCommand(ApplyEventModification); }
        }
       

        /// <summary>
        /// To Bind Delete command
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return new RelayCommand(OnDelete); }
        }
        public ICommand RejectCommand
        {
            get { return new RelayCommand(OnReject); }
        }
        /// <summary>
        /// Approve and reject are enabled together, and only for a Pending selection.
        /// </summary>
        public bool IsApproveBtnEnabled
        {
            get
            {
                return isApproveBtnEnabled;
            }
            set
            {
                isApproveBtnEnabled = value;
                RaisePropertyChanged("IsApproveBtnEnabled");
            }
        }
         
        public bool IsRejectBtnEnabled
        {
            get
            {
                return isRejectBtnEnabled;
            }
            set
            {
                isRejectBtnEnabled = value;
                RaisePropertyChanged("IsRejectBtnEnabled");
            }
        }
 
        /// <summary>
        /// Turned on by any non-null selection and turned off only by StartService.
        /// </summary>
        public bool IsApprovalViewEnabled
        {
            get
            {
                return isApprovalViewEnabled;
            }
            set
            {
                isApprovalViewEnabled = value;
                RaisePropertyChanged("IsApprovalViewEnabled");
            }
        }

        /// <summary>
        /// Setting the selection copies its name, status and note into the detail fields and
        /// recomputes every button and panel flag from its FederationStatus. Setting null only
        /// stores null and raises the change, so the earlier flags and detail text stay as they
        /// were.
        /// </summary>
        public FederationApprovalModel SelectedSite
        {
            get
            {
                return selectedSite;
            }
            set
            {
                selectedSite = value;
                if (selectedSite != null)
                {
                    IsApprovalViewEnabled = true;                    
                    // Delete is turned on here and then corrected per status below, so only an
                    // Approved row leaves it enabled.
                    IsDeleteBtnEnabled = true;
                    SelectedSiteName = selectedSite.Name;
                    SelectedSiteStatus = selectedSite.Status;
                    SelectedSiteNote = selectedSite.Note;
                    // A decided request, Approved or Rejected, can't be approved or rejected
                    // again.
                    if (selectedSite.FederationStatus == FederationStatus.Approved || selectedSite.FederationStatus == FederationStatus.Rejected)
                    {
                        IsApproveBtnEnabled = false;
                        IsRejectBtnEnabled = false;

                        if (selectedSite.FederationStatus == FederationStatus.Approved)
                        {
                            IsEventListVisible = Visibility.Visible;
                            IsNoteVisible = Visibility.Collapsed;
                            IsDeleteBtnEnabled = true;
                        }
                        else
                        {
                            IsEventListVisible = Visibility.Collapsed;
                            IsNoteVisible = Visibility.Visible;
                            IsDeleteBtnEnabled = false;
                        }
                    }
                    else if (selectedSite.FederationStatus == FederationStatus.Pending)
                    {
                        IsApproveBtnEnabled = true;
                      IsRejectBtnEnabled = true;
                    IsEventListVisible = Visibility.Collapsed;
                    IsDeleteBtnEnabled = false;
                }
                    else
                    {
                        // Default, Status_Failure or any other status: every action is disabled
                        // and the note panel is shown.
                        IsApproveBtnEnabled = false;
                        IsRejectBtnEnabled = false;
                        IsEventListVisible = Visibility.Collapsed;
                        IsNoteVisible = Visibility.Visible;
                        IsDeleteBtnEnabled = false;

                }
                }

                // Raised last, after all dependent flags have been set.
                RaisePropertyChanged("SelectedSite");
            }
        }

        /// <summary>
        /// To get the seleced site name
        /// </summary>
        public string SelectedSiteName
        {
            get
            {
                return selectedSiteName;
            }
            set
            {
                selectedSiteName = value;                
                RaisePropertyChanged("SelectedSiteName");
            }
        }

        /// <summary>
        /// Localized status text for the detail panel; OnChangeLanguage and OnResponse reset it
        /// when the text changes.
        /// </summary>
        public string SelectedSiteStatus
        {
            get
            {
                return selectedSiteStatus;
            }
            set
            {
                selectedSiteStatus = value;
                RaisePropertyChanged("SelectedSiteStatus");
            }
        }

        public string SelectedSiteNote
        {
            get
            {
                return selectedSiteNote;
            }
            set
            {
                selectedSiteNote = value;
                RaisePropertyChanged("SelectedSiteNote");
            }
        }


        /// <summary>
        /// To get the list of federating site info
        /// </summary>
        public List<FederationApprovalModel> ListOfFederatingSiteInfo
        {
            get
            {
                return listOfFederatingSiteInfo;
            }
            set
            {
                listOfFederatingSiteInfo = value;
                RaisePropertyChanged("ListOfFederatingSiteInfo");
            }
        }

        #endregion
        /// <summary>
        /// Returns the localized text for a status, looked up each time it is called so it follows
        /// the current language. Statuses not listed give an empty string.
        /// </summary>
        public static string GetStatusDescription(FederationStatus status)
        {
            switch (status)
            {
                case FederationStatus.Default:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_DE");

                case FederationStatus.Pending:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_PENDING");

                case FederationStatus.Approved:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_APPROVED");

                case FederationStatus.Rejected:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_REJECTED");

                case FederationStatus.Status_Failure:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_FAILURE");

                default:
                    return string.Empty;
            }
        }
    }
}
