/*
 * Backs the event registration screen. It asks the configuration manager for the event table,
 * stores the reply in the shared EvtTable, filters it into EventInfoModel items and passes them to
 * the messenger for display. Adding or deleting an external event sends a one-entry table. Apply
 * first validates the selected event, then asks the messenger for the edited list; ResGetEventList
 * writes each row and its related entries back into EvtTable and sends the whole table as an
 * update. StartService must run first, because it registers every reply handler and issues the
 * first table request, and EvtTable stays null until that reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Drawing;
using ConfigurationManager.Model;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;
using Aga.Controls.Tree;
using CommonLib;
using CommonLib.Control;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// A single instance is created on the first read of Instance. The private constructor resolves
    /// its services from the application container, so the container must be built before that
    /// first read.
    /// </summary>
    public class EventRegistrationViewModel : ConfigViewModel
    {
        /// <summary>
        /// Receives every event-table request this class makes: RQ_EXEC to fetch, and RQ_ADD,
        /// RQ_DELETE or RQ_UPDATE to change the table.
        /// </summary>
        IConfigurationMan configMan;
        /// <summary>
        /// Carries the replies to the handlers registered in StartService, and moves the event list
        /// to and from the view through SetEventList and ReqGetEventList.
        /// </summary>
        IMessengerService messenger;
        IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that first read Instance, captured in the constructor.
        /// </summary>
        Dispatcher mainThreadDispatcher;

        private static EventRegistrationViewModel instance;
        public static EventRegistrationViewModel Instance
        {
            get
            {
                // The instance is built only once; later reads return the same object with its
                // registrations and working table.
                if (instance == null)
                    instance = new EventRegistrationViewModel();
                return instance;
            }
        }

        /// <summary>
        /// The newEvent* fields hold the form for a new external event. PopAddExEventExecute resets
        /// them, and AddExEventExecute copies them into an EventInfo.
        /// </summary>
        private string newEventName = "";
        private string newEventDescription = "";
        private string newEventKey = "";
        private EVENT_USE_TYPE newEventUseTypeIdx = EVENT_USE_TYPE.EUT_RECORDING;
        /// <summary>
        /// A default System.Drawing.Color has R, G and B at zero, so the form shows black until
        /// PopAddExEventExecute sets white.
        /// </summary>
        private System.Drawing.Color newEventColor = new System.Drawing.Color();
        private UNIT_TYPE selectedUnitType = UNIT_TYPE.UT_CAMERA;

        private EventRegistrationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread and
            // creates one if that thread has none.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Registers the four handlers by message name before sending RQ_EXEC, so the table reply
        /// ("OnResEventTable") has a receiver when it arrives. It then raises
        /// IsSupportAddDelExEvent so the view checks the license again.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("OnResEventTable", OnResEventTable);
            messenger.Messenger.Register<Message>("ResGetEventList", ResGetEventList);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            configMan.RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null);
            RaisePropertyChanged("IsSupportAddDelExEvent");
        }

        public override void StopService()
        {
            // Passes this instance to the messenger to undo the registrations made in
            // StartService.
            messenger.Messenger.DeRegister(this);
        }
        public override bool CheckModification()
        {
            // Always reports no unsaved changes, so a caller checking before leaving the screen is
            // never stopped here.
            return false;
        }

        /// <summary>
        /// Working event table that every handler reads and updates. OnResEventTable replaces it,
        /// the add and apply checks search it, and ResGetEventList edits it before sending it back.
        /// </summary>
        private CommonLib.Control.EventTable evtTable;
        public CommonLib.Control.EventTable EvtTable
        {
            get { return this.evtTable; }
            set
            {
                this.evtTable = value;
                RaisePropertyChanged("EvtTable");
            }
        }

        /// <summary>
        /// Tree node selected in the view; its Tag must be an EventInfoModel.
        /// </summary>
        private Aga.Controls.Tree.TreeNode selectedItem;
        public Aga.Controls.Tree.TreeNode SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                
                // A null value only clears SelectedEvent. The stored node stays as it was, and no
                // SelectedItem or IsEditableControlUsability change is raised.
                if (value == null)
                {
                    this.SelectedEvent = null;
                }
                else
                {
                    this.selectedItem = value;
                    // A Tag that is not an EventInfoModel throws InvalidCastException here.
                    this.SelectedEvent = (EventInfoModel)this.selectedItem.Tag;

                    RaisePropertyChanged("SelectedItem");
                    RaisePropertyChanged("IsEditableControlUsability");
                }
                
            }
        }
        /// <summary>
        /// Selected event model; AddExEventExecute's form gets its unit type from it, and delete
        /// and apply act on it.
        /// </summary>
        private EventInfoModel selectedEvent;
        public EventInfoModel SelectedEvent
        {
            get { return this.selectedEvent; }
            set
            {
                this.selectedEvent = value;
                // IsShowSelectedEventInfo depends on this value, so its change is raised as well.
                RaisePropertyChanged("SelectedEvent");
                RaisePropertyChanged("IsShowSelectedEventInfo");
            }
        }
        public bool IsShowSelectedEventInfo
        {
            // True only when an event is selected and that event's IsVisibleControl is true.
            get { return (SelectedEvent != null && SelectedEvent.IsVisibleControl == true); }
        }

        public bool IsSupportAddDelExEvent
        {
            // Checks the license on every read; nothing caches the result.
            get { return LicenseHandler.CheckActivation(LICENSE_CAP.CAP_PROJECT_DATA_APPLY); }
        }

        public string NewEventName
        {
            get
            {
                return this.newEventName;
            }
            set
            {
                this.newEventName = value;
                RaisePropertyChanged("NewEventName");
            }
        }

        public string NewEventDescription
        {
            get
            {
                return this.newEventDescription;
            }
            set
            {
                this.newEventDescription = value;
                RaisePropertyChanged("NewEventDescription");
            }
        }

        public string NewEventKey
        {
            get
            {
                return this.newEventKey;
            }
            set
            {
                this.newEventKey = value;
                RaisePropertyChanged("NewEventKey");
            }
        }

        /// <summary>
        /// The enum is exposed as an int. The setter casts any integer without a range check, so a
        /// bound index only maps correctly while it matches the enum's underlying values.
        /// </summary>
        public int NewEventUseTypeIdx
        {
            get
            {
                return (int)this.newEventUseTypeIdx;
            }
            set
            {
                this.newEventUseTypeIdx = (EVENT_USE_TYPE)value;
                RaisePropertyChanged("NewEventUseTypeIdx");
            }
        }

        /// <summary>
        /// Only R, G and B go through. For example, setting media color A=128,R=10,G=20,B=30 stores
        /// Drawing FromArgb(10,20,30), which has alpha 255, so the getter returns
        /// A=255,R=10,G=20,B=30.
        /// </summary>
        public System.Windows.Media.Color NewEventMediaColor
        {
            get
            {
                return DrawingToMediaColor(this.newEventColor);
            }
            set
            {
                this.newEventColor = MediaToDrawingColor(value);
                RaisePropertyChanged("NewEventMediaColor");
            }
        }

        public UNIT_TYPE SelectedUnitType
        {
            get
            {
                return this.selectedUnitType;
            }
            set
            {
                this.selectedUnitType = value;
                RaisePropertyChanged("SelectedUnitType");
            }
        }

        /// <summary>
        /// True when the selected event is external, when its parent node's unit type is recorder,
        /// streamer or transcoder, or when its log type is in the AGENTVI or STE sets. The ||
        /// evaluation stops at the first true test, so the parent's Tag is not read for external
        /// events. For other events, the parent's Tag must also be an EventInfoModel.
        /// </summary>
        public bool IsEditableControlUsability
        {
            get
            {
                if (selectedItem == null)
                    return false;
                return (((EventInfoModel)selectedItem.Tag).BExternal ||
                        (((EventInfoModel)selectedItem.Parent.Tag).UnitType == UNIT_TYPE.UT_RECORDER) ||
                        (((EventInfoModel)selectedItem.Parent.Tag).UnitType == UNIT_TYPE.UT_STREAMER) ||
                        (((EventInfoModel)selectedItem.Parent.Tag).UnitType == UNIT_TYPE.UT_TRANSCODER) ||
                        (isAgentVIEvent(selectedItem)) ||
                        (isSTENTOFONEvent(selectedItem)));


            }
        }


        /// <summary>
        /// Compares the log type of the event held by the selectedItem field against nine AGENTVI
        /// log types. Callers must make sure selectedItem is not null.
        /// </summary>
        private bool isAgentVIEvent(TreeNode eventTreeNode)
        {
            return (((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_FIXEDCAR_0_100 ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_FIXEDCAR_NODATA ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_INSERT ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_POSTING ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_LOI_COUNT_OVER ||
                    ((((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_STOP ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_TRACKING ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_COUNTING)
                    ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_AGENTVI_FLOW));
        }

        /// <summary>
        /// Compares the log type of the event held by the selectedItem field against seven STE log
        /// types, including EVT_LOG_STE_EVENT_CREATE.
        /// </summary>
        private bool isSTENTOFONEvent(TreeNode eventTreeNode)
        {
            return (((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_STE_EVENT_CREATE ||
                    ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_STE_EVENT_END ||
                   ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_STE_EVENT_ONAIR ||
                   ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_STE_NONE_EVENT ||
                   ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_STE_STATUS_CHANGE ||
                   ((((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_STE_BLACK_SCREEN) ||
                   ((EventInfoModel)selectedItem.Tag).LogType == LOG_TYPE.EVT_LOG_STE_PROGRAM_ERROR));
        }
        /// <summary>
        /// Builds an external, action-enabled EventInfo from the form fields and wraps it in a new
        /// one-entry EventTable. That table is sent with RQ_ADD only when both key checks pass;
        /// otherwise a warning is shown and the table is discarded. EvtTable must already be
        /// loaded, because the duplicate check searches it.
        /// </summary>
        private void AddExEventExecute()
        {
            EventInfo newEvent = new CommonLib.Control.EventInfo();
            newEvent.m_strName = this.newEventName;
            newEvent.m_strDescription = this.newEventDescription;
            newEvent.m_nUseType = this.newEventUseTypeIdx;
            newEvent.m_Color = this.newEventColor;
            newEvent.m_nUnitType = this.selectedUnitType;
            newEvent.m_bExternal = true;
            newEvent.m_bEventAction = true;
            newEvent.m_strExtKey = this.newEventKey;
            EventTable eventTable = new EventTable();
            eventTable.Add(newEvent);

            OneBtnMessageViewModel model;
            // The key is checked against the empty string only, so a key made of spaces passes.
            if (newEvent.m_strExtKey == "")
            {
                model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("IDS_CMS_EMPTY_EVENT_KEY").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }
            else if (evtTable.GetList().Exists(u => u.m_strExtKey.Equals(this.newEventKey)))
            {
                model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("IDS_CMS_DUPLICATE_EVENT_KEY").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }
            else
                configMan.RequestCall(REQ_TYPE.RQ_ADD, SUB_REQ_TYPE.EVENT_TABLE, new List<CommonLib.BaseObj>() { eventTable });

        }

        /// <summary>
        /// Deletion needs a selected event whose EventInfo is marked external; built-in events get
        /// a warning. The selected EventInfo is wrapped in a one-entry EventTable and sent with
        /// RQ_DELETE.
        /// </summary>
        private void DeleteExEventExecute()
        {
            OneBtnMessageViewModel model;
            if (this.SelectedEvent == null)
            {
                model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("IDS_CMS_DEL_EVENT").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }
            else if (this.SelectedEvent.EventInfo.m_bExternal == false)
            {
                model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("IDS_CMS_CANNOT_DEL_EVENT").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }
            else 
            {
                EventTable eventTable = new EventTable();
                eventTable.Add(this.SelectedEvent.EventInfo);

                configMan.RequestCall(REQ_TYPE.RQ_DELETE, SUB_REQ_TYPE.EVENT_TABLE, new List<CommonLib.BaseObj>() { eventTable });
            }
        }

        /// <summary>
        /// Validates only the selected event, and then requests the edited list from the view. That
        /// list comes back through the messenger to ResGetEventList, which performs the update.
        /// With nothing selected, both checks are skipped and the request goes out directly.
        /// </summary>
        private void ApplyExecute()
        {
            OneBtnMessageViewModel model;
            if (this.SelectedEvent != null && this.SelectedEvent.EventKey == "")
            {
                model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("IDS_CMS_EMPTY_EVENT_KEY").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }
            else if (this.SelectedEvent != null && evtTable.GetList().Exists(u => u.m_strExtKey.Equals(this.SelectedEvent.EventKey) && selectedEvent.LogType != LOG_TYPE.EVT_LOG_START_LIST && u.m_nLogType != this.SelectedEvent.LogType))
            {
                model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("IDS_CMS_DUPLICATE_EVENT_KEY").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }
            else
                messenger.ReqGetEventList("request");
        }

        /// <summary>
        /// Each edited row may update a group of related entries first, and is then written to its
        /// own entry at the end of the loop. Each time, the description rule checks the row's own
        /// values. If the row's description is editable, non-empty and differs from EvtTable's
        /// default for its log type, a description is written and false is passed. Otherwise the
        /// description is emptied and true is passed. All Update calls change EvtTable in place,
        /// and one RQ_UPDATE sends the result.
        /// </summary>
        private void ResGetEventList(Message message)
        {
            // Captured once before the loop; the tracking and VAS branches search this list, not a
            // fresh one.
            List<EventInfo> evtInfo = EvtTable.GetList();
            // The payload must be a List<EventInfoModel>; any other type throws
            // InvalidCastException.
            List<EventInfoModel> eventInfoModel = (List<EventInfoModel>)message.Payload;

            foreach (EventInfoModel eventInfoItem in eventInfoModel)
            {
                if (eventInfoItem.LogType == LOG_TYPE.EVT_LOG_CONTROLLINK_START_LIST ||
                    eventInfoItem.LogType == LOG_TYPE.EVT_LOG_COMM_START_LIST || 
                    (eventInfoItem.LogType == LOG_TYPE.EVT_LOG_SERVER_START_LIST) ||
                    eventInfoItem.LogType == LOG_TYPE.EVT_LOG_LPR_START_LIST)
                { 
                    // For these header rows, every non-external entry with the header's unit type
                    // takes the header's use type, priority and color. Each entry keeps its own
                    // name and key, and keeps its own description only when the header's
                    // description passes the rule.
                    List<EventInfo> playoutList = EvtTable.GetList(eventInfoItem.UnitType);
                    foreach(EventInfo playoutEventItem in playoutList)
                    {
                        if (playoutEventItem.m_bExternal == false)
                        {
                            if (eventInfoItem.IsEditableControlDescription == true && eventInfoItem.EventDescription != this.EvtTable.GetDefaultEventDescription(eventInfoItem.LogType)
                                && eventInfoItem.EventDescription != "")

                                evtTable.Update(playoutEventItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                    playoutEventItem.m_strName, playoutEventItem.m_strDescription, false, playoutEventItem.m_strExtKey);

                            else
                                evtTable.Update(playoutEventItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                    playoutEventItem.m_strName, "", true, playoutEventItem.m_strExtKey);
                        }
                    }
                }
                else if (eventInfoItem.LogType == LOG_TYPE.EVT_LOG_DVA_STT_START)
                {
                    // The DVA header row updates entries of its unit type in three ways, depending
                    // on each entry's log type.
                    List<EventInfo> dvaList = EvtTable.GetList(eventInfoItem.UnitType);
                    foreach(EventInfo dvaEventItem in dvaList)
                    {
                        // Both cumulation types keep their own use type and description, and take
                        // priority and color from their own table entries. They always pass false,
                        // whatever the header's description.
                        if (dvaEventItem.m_nLogType == LOG_TYPE.EVT_LOG_DVA_STT_COMULATION
                            || dvaEventItem.m_nLogType == LOG_TYPE.EVT_LOG_DVA_STT_COMULATION_DETAIL)
                        {
                            EventInfo evtStartItem = new EventInfo();
                            evtStartItem = EvtTable.Get(dvaEventItem.m_nLogType);
                            evtTable.Update(dvaEventItem.m_nLogType, dvaEventItem.m_nUseType, evtStartItem.m_nPriority, evtStartItem.m_Color,
                                            dvaEventItem.m_strName, dvaEventItem.m_strDescription, false, dvaEventItem.m_strExtKey);

                        }
                        else if (dvaEventItem.m_nLogType >= LOG_TYPE.EVT_LOG_DVA_STT_RED && dvaEventItem.m_nLogType <= LOG_TYPE.EVT_LOG_DVA_STT_PRIJECTOR)
                        {
                            EventInfo evtStartItem = new EventInfo();
                            evtStartItem = EvtTable.Get(LOG_TYPE.EVT_LOG_DVA_STT_RED);
                            if (eventInfoItem.IsEditableControlDescription == true && eventInfoItem.EventDescription != this.EvtTable.GetDefaultEventDescription(eventInfoItem.LogType)
                                && eventInfoItem.EventDescription != "")

                            evtTable.Update(dvaEventItem.m_nLogType, dvaEventItem.m_nUseType, evtStartItem.m_nPriority, evtStartItem.m_Color,
                                            dvaEventItem.m_strName, dvaEventItem.m_strDescription, false, dvaEventItem.m_strExtKey);
                            else
                                evtTable.Update(dvaEventItem.m_nLogType, dvaEventItem.m_nUseType, evtStartItem.m_nPriority, evtStartItem.m_Color,
                                            dvaEventItem.m_strName, "", true, dvaEventItem.m_strExtKey);
                        }
                        else if (dvaEventItem.m_bExternal == false && dvaEventItem.m_nLogType != LOG_TYPE.EVT_LOG_DVA_STT_COMULATION_ZONE && dvaEventItem.m_nLogType != LOG_TYPE.EVT_LOG_DVA_STT_COMULATION_ZONE_DETAIL)
                        {
                            // All other non-external DVA entries take the header's use type,
                            // priority and color. The two COMULATION_ZONE types are left out and
                            // keep their settings.
                            if (eventInfoItem.IsEditableControlDescription == true && eventInfoItem.EventDescription != this.EvtTable.GetDefaultEventDescription(eventInfoItem.LogType)
                            && eventInfoItem.EventDescription != "")

                            evtTable.Update(dvaEventItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                            dvaEventItem.m_strName, dvaEventItem.m_strDescription, false, dvaEventItem.m_strExtKey);
                            else
                                evtTable.Update(dvaEventItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                            dvaEventItem.m_strName, "", true, dvaEventItem.m_strExtKey);
                        }
                    }
                }
                else if(eventInfoItem.UnitType == UNIT_TYPE.UT_ANALYSIS &&
                    (eventInfoItem.LogType == LOG_TYPE.EVT_LOG_ACTIVE_TRACKING_START_LIST)
                    )
                {
                    // Only a row with unit type UT_ANALYSIS triggers this. These four tracking
                    // types are matched across the whole captured list, regardless of unit type or
                    // the external flag, and each match takes the header's use type, priority and
                    // color.
                    List<LOG_TYPE> logTypes = new List<LOG_TYPE>() {
                        LOG_TYPE.EVT_LOG_ACTIVE_TRACKING_DIRECTION_NORMAL, 
                        LOG_TYPE.EVT_LOG_ACTIVE_TRACKING_DIRECTION_WRONG,
                        LOG_TYPE.EVT_LOG_ACTIVE_TRACKING_MERGE,
                        LOG_TYPE.EVT_LOG_ACTIVE_TRACKING_STOPPED
                    };

                    List<EventInfo> trackingList = new List<EventInfo>();
                    foreach (EventInfo evtItem in evtInfo)
                    {
                        foreach (LOG_TYPE logType in logTypes)
                        {
                            // The four types are distinct, so each entry is added to trackingList
                            // at most once.
                            if (evtItem.m_nLogType == logType)
                                trackingList.Add(evtItem);
                        }
                    }

                    foreach (EventInfo finalItem in trackingList)
                    {
                        if (eventInfoItem.IsEditableControlDescription == true && eventInfoItem.EventDescription != this.EvtTable.GetDefaultEventDescription(eventInfoItem.LogType)
                                && eventInfoItem.EventDescription != "")

                            evtTable.Update(finalItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                            finalItem.m_strName, finalItem.m_strDescription, false, finalItem.m_strExtKey);
                        else
                            evtTable.Update(finalItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                        finalItem.m_strName, "", true, finalItem.m_strExtKey);
                    }
                }
                else if (eventInfoItem.LogType == LOG_TYPE.EVT_LOG_VAS_START_LIST) // VAS Start List
                {
                    // Same propagation as the tracking branch, applied to these ten VAS types from
                    // the captured list.
                    List<LOG_TYPE> logTypes = new List<LOG_TYPE>() {
                        LOG_TYPE.EVT_LOG_VAS_STT_AUDIO_DECIBEL,
                        LOG_TYPE.EVT_LOG_VAS_STT_AUDIO_DETECTION,
                        LOG_TYPE.EVT_LOG_VAS_STT_OBJECT_DETECTION,
                        LOG_TYPE.EVT_LOG_VAS_STT_IN_ZONE,
                        LOG_TYPE.EVT_LOG_VAS_STT_OUT_ZONE,
                        LOG_TYPE.EVT_LOG_VAS_STT_WRONG_DIRECTION,
                        LOG_TYPE.EVT_LOG_VAS_STT_ENTERPRISE_VALET,
                        LOG_TYPE.EVT_LOG_VAS_STT_METAL_DETECTION,
                        LOG_TYPE.EVT_LOG_VAS_STT_FALL_DETECTION,
                        LOG_TYPE.EVT_LOG_VAS_STT_DIRECTION_DETECTION
                    };

                    List<EventInfo> vasList = new List<EventInfo>();
                    foreach (EventInfo evtItem in evtInfo)
                    {
                        foreach (LOG_TYPE logType in logTypes)
                        {
                            if (evtItem.m_nLogType == logType)
                                vasList.Add(evtItem);
                        }
                    }

                    foreach(EventInfo finalItem in vasList)
                    {
                        if (eventInfoItem.IsEditableControlDescription == true && eventInfoItem.EventDescription != this.EvtTable.GetDefaultEventDescription(eventInfoItem.LogType)
                                && eventInfoItem.EventDescription != "")

                            evtTable.Update(finalItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                           finalItem.m_strName, finalItem.m_strDescription, false, finalItem.m_strExtKey);
                        else
                            evtTable.Update(finalItem.m_nLogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                        finalItem.m_strName, "", true, finalItem.m_strExtKey);
                    }
                }

                // Every row, including the headers handled above, finally writes its own name,
                // key, use type, priority and color. For example, with default "Gate", an editable
                // row showing "Gate A" is stored as "Gate A" with false; typing "Gate" back stores
                // "" with true.
                if (eventInfoItem.IsEditableControlDescription == true && eventInfoItem.EventDescription != this.EvtTable.GetDefaultEventDescription(eventInfoItem.LogType)
                                && eventInfoItem.EventDescription != "")

                    evtTable.Update(eventInfoItem.LogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                    eventInfoItem.EventName, eventInfoItem.EventDescription, false, eventInfoItem.EventKey);
                else
                    evtTable.Update(eventInfoItem.LogType, eventInfoItem.UseType, eventInfoItem.EventPriorityIndex, eventInfoItem.EventDrawColor,
                                eventInfoItem.EventName, "", true, eventInfoItem.EventKey);
            }

            // The whole working table is sent, not only the rows that changed.
            configMan.RequestCall(REQ_TYPE.RQ_UPDATE, SUB_REQ_TYPE.EVENT_TABLE, new List<CommonLib.BaseObj>() { this.EvtTable });
        }

        /// <summary>
        /// Replaces the working table with the Copy() of the reply payload. It then builds the
        /// display list: external entries are always shown, and internal entries are shown only
        /// when their log type appears in logTypes.
        /// </summary>
        private void OnResEventTable(Message message)
        {
            this.EvtTable = (EventTable)message.Payload.Copy();
            List<CommonLib.Control.EventInfo> evtInfo = EvtTable.GetList();

            // Log types shown without any license check.
            List<LOG_TYPE> logTypes = new List<LOG_TYPE>() {
                    LOG_TYPE.EVT_LOG_CONTROLLINK_START_LIST,
                    LOG_TYPE.EVT_LOG_COMM_START_LIST,
                    LOG_TYPE.EVT_LOG_DVA_STT_START,
                    LOG_TYPE.EVT_LOG_DVA_STT_COMULATION,
                    LOG_TYPE.EVT_LOG_DVA_STT_COMULATION_DETAIL,
                    LOG_TYPE.EVT_LOG_DVA_STT_COMULATION_SUMMARY,
                    LOG_TYPE.EVT_LOG_DVA_STT_RED,
                    LOG_TYPE.EVT_LOG_DVA_STT_COMULATION_ZONE,
                    LOG_TYPE.EVT_LOG_DVA_STT_COMULATION_ZONE_DETAIL,
                    LOG_TYPE.EVT_LOG_LMDR_START_LIST,
                    LOG_TYPE.EVT_LOG_VMDR_START_LIST,
                    LOG_TYPE.EVT_LOG_VAS_START_LIST,
                    LOG_TYPE.EVT_LOG_ACTIVE_TRACKING_START_LIST,
                    LOG_TYPE.EVT_LOG_SERVER_START_LIST,
                    LOG_TYPE.EVT_LOG_LPR_START_LIST,
                    LOG_TYPE.EVT_LOG_START_LIST,
                    LOG_TYPE.EVT_LOG_FDR_START_LIST,
                    LOG_TYPE.EVT_LOG_STE_START_LIST,
                    LOG_TYPE.EVT_LOG_POCSAG_RECV_LIST,
                    LOG_TYPE.EVT_LOG_EVENT_SCHEDULE_START_LIST,
                    LOG_TYPE.EVT_LOG_BIZ_START_LIST,
                    LOG_TYPE.EVT_LOG_GATE_START_LIST,
                    LOG_TYPE.EVT_LOG_RADAR_START_LIST};

            // The SMART start and end, IVS and AGENTVI types are listed only with the smart index
            // license. Without it, internal entries of these types are hidden.
            if(LicenseHandler.CheckActivation(LICENSE_CAP.CAP_SMART_INDEX))
            {
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_VENDORMATCH);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_VENTUNEL);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_VEHICLEDETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_PERSONDETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_LOITERING);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_MOTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_CONGESTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_US);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_UT);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_WL);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_VEHICLE_STOP);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_ABNORMAL_MOTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_DIRECTION_DETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_TAMPERING);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_OCCPUPIED);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_CONGESTION_DETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_REFERENCE);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_DARKENING);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_STT_ZOOM);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_VENTUNEL);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_VENDORMATCH);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_VEHICLEDETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_PERSONDETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_LOITERING);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_MOTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_CONGESTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_US);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_UT);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_WL);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_VEHICLE_STOP);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_ABNORMAL_MOTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_DIRECTION_DETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_TAMPERING);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_OCCPUPIED);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_CONGESTION_DETECTION);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_REFERENCE);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_DARKENING);
                logTypes.Add(LOG_TYPE.EVT_LOG_SMART_END_ZOOM);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_INTRUSION);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_LINE_CROSSING);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_LOITERING);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_ABANDONED_OBJECT);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_REMOVED_OBJECT);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_CROWD);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_FACE);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_PEOPLE_COUNT);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_FIRE);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_SMOKE);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_FALL);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_FIGHT);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_PARKING);
                logTypes.Add(LOG_TYPE.EVT_LOG_IVS_STT_WRONG_WAY);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_FIXEDCAR_0_100);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_FIXEDCAR_NODATA);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_INSERT);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_POSTING);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_LOI_COUNT_OVER);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_STOP);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_TRACKING);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_COUNTING);
                logTypes.Add(LOG_TYPE.EVT_LOG_AGENTVI_FLOW);
            }

            // The global event start entry is shown only with the global server license.
            if (LicenseHandler.CheckActivation(LICENSE_CAP.CAP_GLOBAL_SERVER))
            {
                logTypes.Add(LOG_TYPE.EVT_LOG_GLOBAL_EVT_START);
            }


            // These STE types are added whatever the license. EVT_LOG_STE_EVENT_CREATE is not
            // added, so an internal entry of that type is not shown.
            logTypes.Add(LOG_TYPE.EVT_LOG_STE_EVENT_END);
            logTypes.Add(LOG_TYPE.EVT_LOG_STE_EVENT_ONAIR);
            logTypes.Add(LOG_TYPE.EVT_LOG_STE_NONE_EVENT);
            logTypes.Add(LOG_TYPE.EVT_LOG_STE_STATUS_CHANGE);
            logTypes.Add(LOG_TYPE.EVT_LOG_STE_BLACK_SCREEN);
            logTypes.Add(LOG_TYPE.EVT_LOG_STE_PROGRAM_ERROR);

            List<EventInfoModel> eventInfoModelList = new List<EventInfoModel>();
            foreach (CommonLib.Control.EventInfo evtItem in evtInfo)
            {
                if (evtItem.m_bExternal == true)
                    eventInfoModelList.Add(new EventInfoModel(evtItem));
                else
                { 
                    // An internal entry is added once for each element of logTypes it matches. No
                    // log type is added to the list twice, so each entry appears at most once.
                    foreach (LOG_TYPE logType in logTypes)
                    {
                        //외부사용자 등록 이벤트는 상시 표출, 내부사용 이벤트는 리스트에 있는 것만 표시
                        if (evtItem.m_nLogType == logType || evtItem.m_bExternal)
                        {
                            eventInfoModelList.Add(new EventInfoModel(evtItem));
                        }
                    }
                }
            }
            // Hands the filtered list to the view through the messenger; nothing is kept here.
            messenger.SetEventList(eventInfoModelList);
        }

        /// <summary>
        /// Reacts only when the payload holds an object whose runtime type is exactly EventTable;
        /// subclasses do not match. The "finished" dialog is followed by a fresh RQ_EXEC, so the
        /// view reloads the stored table. If the payload is not an IEnumerable&lt;BaseObj&gt;, the
        /// as cast gives null and Where throws ArgumentNullException.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            IEnumerable<CommonLib.BaseObj> result = (message.Payload as IEnumerable<CommonLib.BaseObj>).Where(e => e.GetType() == typeof(EventTable)).Select(e => e);

            if (result.Count() > 0)
            {
                OneBtnMessageViewModel model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("STRING_FINISHED").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);

                this.configMan.RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null);
            }
        }

        private void OnChangeLanguage(Message message)
        {
            // Fetches the table again, so OnResEventTable rebuilds the list after a language
            // change.
            this.configMan.RequestCall(REQ_TYPE.RQ_EXEC, SUB_REQ_TYPE.EVENT_TABLE, null);
        }

        /// <summary>
        /// The new event's unit type is taken from the selected event, so a selection is required.
        /// Without one, the checkbox is unchecked and a warning is shown. With one, every form
        /// field is reset before the user fills it in.
        /// </summary>
        private void PopAddExEventExecute(CheckBox chkbox)
        {
            if (this.SelectedEvent == null)
            {
                chkbox.IsChecked = false;

                OneBtnMessageViewModel model = new OneBtnMessageViewModel();
                model.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT").ToString();
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }               
            else
            {
                this.NewEventName = "";
                this.NewEventDescription = "";
                this.NewEventUseTypeIdx = (int)EVENT_USE_TYPE.EUT_RECORDING;
                this.NewEventKey = "";
                // A new Media Color has A=0, and only R, G and B are set here. Because the
                // conversion drops alpha, the form reads back A=255,R=255,G=255,B=255.
                System.Windows.Media.Color color = new System.Windows.Media.Color();
                color.R = 255; color.G = 255; color.B = 255;
                this.NewEventMediaColor = color;
                this.SelectedUnitType = this.SelectedEvent.UnitType;
            }
        }
        /// <summary>
        /// Color.FromArgb with three arguments always sets alpha to 255.
        /// </summary>
        private System.Drawing.Color MediaToDrawingColor(System.Windows.Media.Color mediaColor)
        {
            return System.Drawing.Color.FromArgb(mediaColor.R, mediaColor.G, mediaColor.B);
        }

        /// <summary>
        /// Color.FromRgb always sets alpha to 255.
        /// </summary>
        private System.Windows.Media.Color DrawingToMediaColor(System.Drawing.Color drawColor)
        {
            return System.Windows.Media.Color.FromRgb(drawColor.R, drawColor.G, drawColor.B);
        }

        /// <summary>
        /// Each read builds a new command that wraps the handler; the CheckBox comes from the
        /// command parameter.
        /// </summary>
        public RelayCommand<CheckBox> PopAddExEventCommand
        {
            get { return new RelayCommand<CheckBox>(PopAddExEventExecute); }
        }

        /// <summary>
        /// Like the other command properties, a new RelayCommand is built on every read.
        /// </summary>
        public ICommand AddExEventCommand
        {
            get { return new RelayCommand(AddExEventExecute); }
        }

        public ICommand DeleteExEventCommand
        {
            get { return new RelayCommand(DeleteExEventExecute); }
        }

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
    }
}
