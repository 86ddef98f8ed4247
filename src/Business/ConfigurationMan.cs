using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;
using CommonLib;
using CommonLib.IManager;

using ConfigurationManager.Interface;
using DllSystemMan;
using DllMediaMan;
using DllDataMan;
using DllTSMan;

using System.Windows.Threading;
using ConfigurationManager.Infrastructure;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using LogLib;

namespace ConfigurationManager.Business
{
    /// <summary>
    /// Class for Configuration Manager
    /// </summary>
    public class ConfigurationMan : BaseMan, IConfigurationMan
    {
        /// <summary>
        /// Local cache of units, configurations, entities, federation sites and per-media-server
        /// object lists. Response and Event fill it from replies and pushed events, and the query
        /// methods near the end of the class read from it without sending any request. It is
        /// emptied by Release and by the DOWNLOAD reply.
        /// </summary>
        protected Repository m_Repository;
        /// <summary>
        /// Outbound channel to the UI. Nearly every result of this class is delivered through a
        /// call on it rather than through a return value, including results of requests that
        /// Request answers locally.
        /// </summary>
        protected IMessengerService m_Messenger;

        /// <summary>
        /// The four managers are created fresh by every StartService call and torn down only by
        /// Release(true); Release(false) keeps them so that Restart(false) can reuse them without
        /// wiring them again.
        /// </summary>
        private SystemMan m_SysMan;
        private DataMan m_DataMan;
        private MediaMan m_MedMan;
        private TSMan m_TSMan;
        /// <summary>
        /// Captured in the constructor. OnResponse, OnEvent and the logout paths post their work to
        /// it with BeginInvoke, which keeps all handling of replies and events on one thread and in
        /// arrival order.
        /// </summary>
        private Dispatcher m_mainThreadDispatcher;
        
        /// <summary>
        /// Process-wide singleton; it supplies the event table for GET_EVENT_TABLE and the entity
        /// list that is merged into the repository when the DOWNLOAD reply rebuilds it.
        /// </summary>
        private DataCenter m_DataCenter = DataCenter.GetInstance();
        /// <summary>
        /// Replaced by a new XMLManager on every GET_UNIT_LIST/SYSTEM request, so the login info it
        /// returns is read from the database file path in the registry at that moment.
        /// </summary>
        private XMLManager m_LocalDBManager = null;
        
        /// <summary>
        /// Created lazily by StartService or Restart(false) and set to null by Release. Its
        /// response delegate is OnResponse, so anything it reports back enters the same dispatcher
        /// path as the other replies.
        /// </summary>
        private ScheduleBackup m_ScheduleBackup = null;

        /// <summary>
        /// Both stay null until an EVENT_TYPE.LOGIN event arrives. The UPDATE_UNIT/USER reply
        /// compares against the user's Uuid to detect that the logged-in account itself was
        /// changed.
        /// </summary>
        private User m_LoginUser = null;
        private UserGroup m_LoginUserGroup = null;

        /// <summary>
        /// Set to true when an INSTALL_S1_DEVICE request or a RES_MS_CONFIG request with the
        /// SW_UPGRADE subcommand is sent. A reply with any code other than FAIL_SW_UPGRADE sets it
        /// back to false. A SW_UPGRADE system message reads it to choose which logout code the UI
        /// gets.
        /// </summary>
        private bool m_bSWUpgading = false;

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="messenger">IMessengerService</param>
        public ConfigurationMan(IMessengerService messenger)
        {
            // Type and model are set before anything else, since StartService and the rest of the
            // class run with them; Restart sets them again in the same way.
            m_nManType = MAN_TYPE.CONFIG;
            CommUtil.SetModelType(MODEL_TYPE.MOBILE);
            m_Repository = new Repository();
            m_Messenger = messenger;
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so this object has to be
            // built on the thread that runs the UI message loop; otherwise the work queued by
            // OnResponse and OnEvent would wait on a dispatcher that nothing pumps.
            m_mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            // The native language might use commas as the decimal separator instead of writing "0.8".
            // Therefore the invariant culture is used so that values are always interpreted correctly, regardless of the local culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Initialize uses m_Messenger, so the messenger has to be assigned first. The language
            // is applied before StartService starts the managers and the message thread.
            Initialize();
            StartService();
        }

        /// <summary>
        /// Destroy
        /// </summary>
        ~ConfigurationMan()
        {

        }

        /// <summary>
        /// Exit has no logic of its own; bAppOnOff is passed unchanged and decides whether the four
        /// managers are torn down as well.
        /// </summary>
        public void Exit(bool bAppOnOff)
        {
            Release(bAppOnOff);
        }

        /// <summary>
        /// Release
        /// </summary>
        public void Release(bool bAppOnOff)
        {
            // StopService runs first: it marks the manager stopped, ends the message thread and
            // stops the backup send thread before anything else is released.
            StopService();
            
            // With true, the four managers are stopped, released and dropped, and a later
            // Restart(true) builds new ones; with false they stay alive and connected for
            // Restart(false).
            if (bAppOnOff)
            {
                // All four managers are stopped before any of them is released. The stop order is
                // system, data, media, TS and the release order is system, media, data, TS.
                if ( m_SysMan != null )     m_SysMan.StopService();
                if (m_DataMan != null)      m_DataMan.StopService();
                if (m_MedMan != null)       m_MedMan.StopService();
                if (m_TSMan != null)        m_TSMan.StopService();

                if (m_SysMan != null)       m_SysMan.Release();
                if (m_MedMan != null)       m_MedMan.Release();
                if (m_DataMan != null)      m_DataMan.Release();
                if (m_TSMan != null)        m_TSMan.Release();

                // Nulling the fields makes the null checks above skip these managers on any later
                // Release, and StartService assigns new instances anyway.
                m_SysMan = null;
                m_DataMan = null;
                m_MedMan = null;
                m_TSMan = null;
            }

            // The cache is cleared in both modes, so after any restart the repository is empty
            // until a new DOWNLOAD reply fills it again.
            m_Repository.ClearAllObjects();

            // StopService has already stopped this thread. The object is then dropped so that
            // Restart(false) or StartService creates a new ScheduleBackup with a new send thread.
            m_ScheduleBackup.StopSendThread();
            m_ScheduleBackup = null;
        }

        /// <summary>
        /// Reads the saved language from the registry and applies it both to the translation
        /// manager and to the messenger, so text and UI switch together.
        /// </summary>
        private void Initialize()
        {
            int nLang = 0;

            nLang = CommUtil.GetRegIntValueEx("COMMON", "Language");

            // A stored value of zero counts as "not set": for example, a machine with no Language
            // value gets en_US. Any other number is cast straight to LANGUAGE_TYPE.
            if(nLang == 0) nLang = (int)LANGUAGE_TYPE.en_US;
            Infrastructure.Localization.TranslationManager.Instance.CurrentLanguage = (LANGUAGE_TYPE)nLang;
            m_Messenger.ChangeLanguage((LANGUAGE_TYPE)nLang);
        }

        /// <summary>
        /// The true branch rebuilds everything through StartService, including new managers and
        /// their wiring. The false branch expects the managers kept by Release(false), so it only
        /// restarts this class's message thread and the backup send thread and marks the manager
        /// running.
        /// </summary>
        public void Restart(bool bAppOnOff)
        {
            m_nManType = MAN_TYPE.CONFIG;
            CommUtil.SetModelType(MODEL_TYPE.MOBILE);

            if (bAppOnOff)
            {
                StartService();
            }
            else
            {
                StartMsgThread();

                // Release sets the backup object to null, so it has to be created again here
                // before its send thread can start.
                if (m_ScheduleBackup == null)
                    m_ScheduleBackup = new ScheduleBackup(new SBCommonLib.DeleResponse(OnResponse));

                m_ScheduleBackup.StartSendThread();
                m_nStatus = SERVICE_STATUS.RUN;
            }
        }

        /// <summary>
        /// Start Service
        /// </summary>
        /// <returns>ERR_CODE</returns>
        public override int StartService()
        {
            // The UI input is registered before the wiring below, because GetInput(MAN_TYPE.UI) is
            // what SystemMan receives as its link to this manager.
            AddInput(new IConfigInput(this, MAN_TYPE.UI));
            StartMsgThread();

            // Every call creates new managers, so StartService is meant for a fresh start or for
            // use after Release(true), not for a second call while the managers are running.
            m_SysMan = new SystemMan();
            m_DataMan = new DataMan();
            m_MedMan = new MediaMan();
            m_TSMan = new TSMan();

            // The backup object is reused if it still exists and created otherwise; its callback
            // is OnResponse, so its results go through the dispatcher like any other reply.
            if (m_ScheduleBackup == null) m_ScheduleBackup = new ScheduleBackup(new SBCommonLib.DeleResponse(OnResponse));
            m_ScheduleBackup.StartSendThread();

            // Wiring is a star around SystemMan: the media, data and TS managers each accept the
            // input that SystemMan exposes for their type, and SystemMan accepts this manager's UI
            // input. Any input that comes back null is simply not connected.
            IManInput manInput = null;

            if ((manInput = m_SysMan.GetInput(MAN_TYPE.MEDIA)) != null)
                m_MedMan.AcceptInput(manInput);
            if ((manInput = m_SysMan.GetInput(MAN_TYPE.DATA)) != null)
                m_DataMan.AcceptInput(manInput);
            if ((manInput = GetInput(MAN_TYPE.UI)) != null)
                m_SysMan.AcceptInput(manInput);
            if ((manInput = m_SysMan.GetInput(MAN_TYPE.TS)) != null)
                m_TSMan.AcceptInput(manInput);

            // The managers are started only after all inputs are connected, in the order data,
            // media, system, TS.
            m_DataMan.StartService();
            m_MedMan.StartService();
            m_SysMan.StartService();
            m_TSMan.StartService();

            // Login info published on the messenger under the "SetLoginInfo" key is saved in the
            // repository through SetLoginInfo.
            m_Messenger.Messenger.Register<Message>("SetLoginInfo", SetLoginInfo);

            // The status becomes RUN only after everything has been started; the method always
            // returns 0 and reports no failure code.
            m_nStatus = SERVICE_STATUS.RUN;

            return 0;
        }

        /// <summary>
        /// Stop service
        /// </summary>
        /// <returns>ERR_CODE</returns>
        public override int StopService()
        {
            // The status is set to STOP before the threads end; the managers themselves are left
            // alone here, and only Release(true) stops them.
            m_nStatus = SERVICE_STATUS.STOP;

            StopMsgThread();

            // This expects a backup object created by StartService or Restart; Release sets it to
            // null after calling this method.
            m_ScheduleBackup.StopSendThread();

            return 0;
        }


        /// <summary>
        /// Accept input
        /// </summary>
        /// <param name="Input">IManInput Input</param>
        /// <returns>ERR_CODE</returns>
        public override int AcceptInput(IManInput Input)
        {

            // Always refuses with -1. Inputs flow the other way: this manager hands its own UI
            // input to SystemMan in StartService and accepts nothing in return.
            return -1;
        }


        /// <summary>
        /// Request message of MW
        /// </summary>
        /// <param name="reqType">REQ_TYPE reqType</param>
        /// <param name="subReqType">SUB_REQ_TYPE subReqType</param>
        /// <param name="lstBaseObj">IEnumerable<BaseObj> lstBaseObj</param>
        /// <returns>ERR_CODE</returns>
        public int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, IEnumerable<BaseObj> lstBaseObj)
        {
            // The sequence could be any IEnumerable, but the cast requires an actual List<BaseObj>
            // and throws InvalidCastException for anything else. The request then holds the
            // caller's own list, so the entry appended in the recorder-deletion case below also
            // shows up in the caller's list.
            RequestObj reqObj = new RequestObj(reqType, subReqType);
            reqObj.m_lstData = (List<BaseObj>)lstBaseObj;

            // Both upgrade kinds, the device install and the media-server SW_UPGRADE, raise the
            // flag before sending, so a SW_UPGRADE system message that arrives during the upgrade
            // leads to the SW_UPGRADE_LOGOUT code.
            if (reqType == REQ_TYPE.INSTALL_S1_DEVICE)
            {
                m_bSWUpgading = true;
            }
            else if ( (reqType == REQ_TYPE.RES_MS_CONFIG) && (subReqType == (SUB_REQ_TYPE)MsSubReqType.SW_UPGRADE) )
            {
                 m_bSWUpgading = true;
            }
            else if (reqType == REQ_TYPE.DEL_UNIT && subReqType == SUB_REQ_TYPE.RECORDER)
            {
                // Deleting a recorder can also affect its recordings. When the first unit has a
                // DELETE_RECORD temp parameter, a MediaServerConfig with MS_CAM_CONFIG is
                // appended: the value "True" gives RES_DELETE and any other value gives
                // REQ_DELETE. The key is then removed from the unit, so a later request with the
                // same unit object does not add it again.
                if (lstBaseObj.Any() && ((BaseUnit)lstBaseObj.ToList()[0]).m_lstTempParam.ContainsKey("DELETE_RECORD"))
                {
                    MediaServerConfig ObjMsConfig = new MediaServerConfig();
                    ObjMsConfig.m_nMsSubCommand = (UInt32)MsSubReqType.MS_CAM_CONFIG;

                    if (((BaseUnit)lstBaseObj.ToList()[0]).m_lstTempParam["DELETE_RECORD"] == "True")
                    {
                        ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.RES_DELETE;
                    }
                    else
                    {
                        ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.REQ_DELETE;
                    }
                    reqObj.m_lstData.Add(ObjMsConfig);
                    ((BaseUnit)lstBaseObj.ToList()[0]).m_lstTempParam.Remove("DELETE_RECORD");
                }
            }

            // Every path of this overload ends in Request, which may still answer the request
            // locally or rewrite it before it is passed on.
            return Request(ref reqObj);
        }

        /// <summary>
        /// Request message of MW
        /// </summary>
        /// <param name="reqType">REQ_TYPE reqType</param>
        /// <param name="subReqType">SUB_REQ_TYPE subReqType</param>
        /// <param name="reqParameter">object reqParameter</param>
        /// <returns>ERR_CODE</returns>
        public int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, object reqParameter)
        {
            // Builds a media-server request from one typed parameter. The cast expected for
            // reqParameter depends on the type/subtype pair: Guid, ObjectList, DiskInfo,
            // RecordInfo or SSLInformation. A pair that matches no branch returns 0 without
            // sending anything.
            RequestObj reqObj;

            // GET_MS_INFO_LIST and GET_MS_INFO are answered at once from the repository's
            // media-server cache. GET_MS_INFO then falls through to the final return 0. Any other
            // GET_UNIT_LIST subtype except ARCHIVING_SCHEDULE also returns 0 unsent.
            if (reqType == REQ_TYPE.GET_UNIT_LIST)
            {
                if (subReqType == (SUB_REQ_TYPE)MsSubReqType.GET_MS_INFO_LIST)
                {
                    m_Messenger.GetMediaServerInfoFromRepository(m_Repository.MsObjs);
                    
                    return 0;
                }
                else if (subReqType == (SUB_REQ_TYPE)MsSubReqType.GET_MS_INFO)
                {
                    Guid reqUuid = (Guid)reqParameter;
                    m_Messenger.GetMediaServerInfoFromRepository(m_Repository.GetMediaSeverInfo(reqUuid));
                }
                else if (subReqType == (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE)
                {
                    // The archiving schedule is read from the media server named by the
                    // ObjectList's DbGuid through a REQ_GET with MS_ARCHIVING_SCHEDULE; the result
                    // comes back through the REQ_GET branch of Response_MediaServer.
                    reqObj = new RequestObj(reqType, subReqType);
                    MediaServerConfig ms = new MediaServerConfig();
                    ms.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid);
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_GET;
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE;

                    // Request has no case for RES_MS_CONFIG, so the rewritten command passes its
                    // switch untouched and goes to RequestEx, while the subcommand stays the
                    // original one.
                    reqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                    reqObj.m_lstData.Clear();
                    reqObj.m_lstData.Add(ms);
                    return Request(ref reqObj);
                }
            }
            else if (reqType == REQ_TYPE.UPDATE_UNIT)
            {

                // Every UPDATE_UNIT branch sends a REQ_SET whose target Uuid is the owning media
                // server, taken from the DbParentGuid of the first element of the relevant array,
                // and whose XML is the serialized parameter. A subtype outside these branches
                // returns 0 without sending.
                reqObj = new RequestObj(reqType, subReqType);
                MediaServerConfig ms = new MediaServerConfig();

                if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.SET_DISK_INFO)
                {
                    // Disk and record changes travel together as AFFECTED_BOTH. When neither array
                    // is present, NOT_GET_DISK_UUID is returned at once; when both are present,
                    // the disk array supplies the server Uuid. The reply's AFFECTED_BOTH branch in
                    // Response_MediaServer then walks both arrays.
                    if (((ObjectList)reqParameter).DiskInfo == null && ((ObjectList)reqParameter).RecordInfo == null)
                    {
                        return (int)RET_VALUE.NOT_GET_DISK_UUID;
                    }
                    if(((ObjectList)reqParameter).DiskInfo != null)
                    {
                        ms.Uuid = Guid.Parse(((ObjectList)reqParameter).DiskInfo[0].DbParentGuid);
                    }
                    else if (((ObjectList)reqParameter).RecordInfo != null)
                    {
                        ms.Uuid = Guid.Parse(((ObjectList)reqParameter).RecordInfo[0].DbParentGuid);
                    }
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.AFFECTED_BOTH;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }
                else if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.GET_DISK_INFO)
                {
                    // Here reqParameter is one DiskInfo; it is wrapped in a one-element ObjectList
                    // before serializing, and the command sent is REQ_SET with MS_DISK_DEVICE_INFO
                    // despite the GET in the subtype name.
                    ms.Uuid = Guid.Parse(((DiskInfo)reqParameter).DbParentGuid);
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_DISK_DEVICE_INFO;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>(new ObjectList { DiskInfo = new DiskInfo[] { (DiskInfo)reqParameter } });
                }
                else if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.GET_RECORD_INFO)
                {
                    // Same pattern as the disk case: one RecordInfo is wrapped in a one-element
                    // ObjectList and sent as REQ_SET with MS_RECORD_INFO.
                    ms.Uuid = Guid.Parse(((RecordInfo)reqParameter).DbParentGuid);
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_RECORD_INFO;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>(new ObjectList { RecordInfo = new RecordInfo[] { (RecordInfo)reqParameter } });
                }
                else if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.GET_TIMELINE_RECORD_TIME)
                {
                    // The three camera-based subtypes need the MsCamera array, whose first camera
                    // names the media server; only a null array returns NOT_GET_MS_CAM_UUID.
                    if (((ObjectList)reqParameter).MsCamera == null)
                        return (int)RET_VALUE.NOT_GET_MS_CAM_UUID;
                    ms.Uuid = Guid.Parse(((ObjectList)reqParameter).MsCamera[0].DbParentGuid);
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_TIMELINE_RECORD_TIME;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }
                else if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.SEND_BEFORE_USER_COMMENT)
                {
                    if (((ObjectList)reqParameter).MsCamera == null)
                        return (int)RET_VALUE.NOT_GET_MS_CAM_UUID;
                    ms.Uuid = Guid.Parse(((ObjectList)reqParameter).MsCamera[0].DbParentGuid);
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_BEFORE_USER_COMMENT;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }
                else if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.GET_VIDEO_EVENT_LIST)
                {
                    if (((ObjectList)reqParameter).MsCamera == null)
                        return (int)RET_VALUE.NOT_GET_MS_CAM_UUID;
                    ms.Uuid = Guid.Parse(((ObjectList)reqParameter).MsCamera[0].DbParentGuid);
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_VIDEO_EVENT_LIST;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }
                else if ((reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.GET_SSL_OPTION_CONFIG))
                {
                    // The SSL option is sent as REQ_SET. The target Uuid is taken from the first
                    // DiskInfo only when that array is present; otherwise it keeps whatever value
                    // a new MediaServerConfig has.
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    if (((ObjectList)reqParameter).DiskInfo != null)
                    {
                        ms.Uuid = Guid.Parse(((ObjectList)reqParameter).DiskInfo[0].DbParentGuid);
                    }
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_SSL_OPTION_CONFIG;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }
                else if ((reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE))
                {
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_SET;
                    // The ObjectList's own DbGuid wins; only when it is null does the first
                    // schedule's DbParentGuid name the server.
                    ms.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid ?? ((ObjectList)reqParameter).MsArchivingSchedule[0].DbParentGuid);
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }
                else
                {
                    return 0;
                }
                
                // Shared tail of the UPDATE_UNIT branches: the request is retargeted to
                // RES_MS_CONFIG and its data is replaced by the single MediaServerConfig, which
                // Request then passes on unchanged.
                reqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                reqObj.m_lstData.Clear();
                reqObj.m_lstData.Add(ms);
                return Request(ref reqObj);
            }
            else if (reqType == REQ_TYPE.INSERT_UNIT)
            {
                // Only ARCHIVING_SCHEDULE fills the config with REQ_ADD; for other subtypes an
                // empty MediaServerConfig is still sent. The command stays INSERT_UNIT here, and
                // the INSERT_UNIT case in Request turns the ARCHIVING_SCHEDULE subtype into
                // RES_MS_CONFIG.
                reqObj = new RequestObj(reqType, subReqType);
                MediaServerConfig ms = new MediaServerConfig();

                if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE)
                {
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_ADD;
                    ms.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid);
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }

                reqObj.m_nCommand = REQ_TYPE.INSERT_UNIT;
                reqObj.m_lstData.Clear();
                reqObj.m_lstData.Add(ms);
                return Request(ref reqObj);
            }
            else if (reqType == REQ_TYPE.RES_MS_SSL_CFG_INSTALL)
            {
                // The SSL installation data is passed through as the request's only item, with no
                // MediaServerConfig around it.
                reqObj = new RequestObj(reqType, subReqType);
                SSLInformation ms = (SSLInformation)reqParameter;
               
                reqObj.m_lstData.Clear();
                reqObj.m_lstData.Add(ms);
                return Request(ref reqObj);
            }
            else if (reqType == REQ_TYPE.DEL_UNIT)
            {
                // Mirrors the insert case with REQ_DELETE. Request's DEL_UNIT case then turns the
                // ARCHIVING_SCHEDULE subtype into RES_MS_CONFIG before passing it on.
                reqObj = new RequestObj(reqType, subReqType);
                MediaServerConfig ms = new MediaServerConfig();
                
                if (reqObj.m_nSubCommand == (SUB_REQ_TYPE)MsSubReqType.ARCHIVING_SCHEDULE)
                {
                    ms.m_nMsCommand = (UInt32)MsReqType.REQ_DELETE;                  
                    ms.Uuid = Guid.Parse(((ObjectList)reqParameter).DbGuid);
                    ms.m_nMsSubCommand = (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE;
                    ms.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<ObjectList>((ObjectList)reqParameter);
                }
                
                reqObj.m_nCommand = REQ_TYPE.DEL_UNIT;
                reqObj.m_lstData.Clear();
                reqObj.m_lstData.Add(ms);
                return Request(ref reqObj);
            }

            return 0;   
        }

        /// <summary>
        /// Request message
        /// </summary>
        public int RequestCall(RequestObj reqObj)
        {
            // Passes the caller's object straight to Request, so any change Request makes, such as
            // a new command or a replaced data list, is visible on the caller's RequestObj
            // afterwards.
            return Request(ref reqObj);
        }

        /// <summary>
        /// Writes command, subcommand, sequence id and local time under SUB_LOG_TYPE.REQ_CONFIG. It
        /// is called around the locally answered schedule-backup, PTZ and factory-import requests.
        /// </summary>
        private void DisplayConfigReqLog(RequestObj ReqObj)
        {
            LogManager.OutputDebugString(1, this, string.Format("[REQ-CONFIG] [CMD({0}/{1}),SEQ({2})] : TIME({3})",
                                        ReqObj.m_nCommand,
                                        ReqObj.m_nSubCommand,
                                        ReqObj.m_nSeqID,
                                        DateTime.Now),
                                        SUB_LOG_TYPE.REQ_CONFIG);
        }

        /// <summary>
        /// Logs the same fields as the request log plus the result code, under the same REQ_CONFIG
        /// log type. Response also uses it for reply types it drops after an HTTP_NOT_FOUND.
        /// </summary>
        private void DisplayConfigResLog(RequestObj ResObj)
        {
            LogManager.OutputDebugString(1, this, string.Format("[RES-CONFIG] [CMD({0}/{1}),SEQ({2}, RES({3})] : TIME({4})",
                                            ResObj.m_nCommand,
                                            ResObj.m_nSubCommand,
                                            ResObj.m_nSeqID,
                                            ResObj.m_nResCode,
                                            DateTime.Now),
                                            SUB_LOG_TYPE.REQ_CONFIG);
        }

        /// <summary>
        /// Request message
        /// </summary>
        /// <param name="reqObj">RequestObj reqObj</param>
        /// <returns>ERR_CODE</returns>
        public override int Request(ref RequestObj ReqObj)
        {
            // Every case either answers the request here and returns 0, in which case nothing
            // leaves this manager, or adjusts the request and breaks, so the call at the end sends
            // it through RequestEx. Commands without a case are sent unchanged.
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.GET_UNIT_LIST:
                    {
                        // These subtypes are served from caches with nothing sent: the full unit
                        // list and the entity list come from the repository, and the federation
                        // list is filtered to FederationSiteInfo configs.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.ALL_UNIT)
                        {
                            m_Messenger.GetUnitList(m_Repository.Units);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == (SUB_REQ_TYPE)EventActionType.UPDATE_ENTITY )
                        {
                            m_Messenger.GetEntityList(m_Repository.Entities);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == (SUB_REQ_TYPE)FederationReqType.GET_FEDERATION)
                        {
                            List<BaseConfig> federationList = m_Repository.GetFederationList(typeof(FederationSiteInfo));
                            m_Messenger.GetFederationUnitList(federationList);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.DOWNLOAD)
                        {
                            // DOWNLOAD is not sent from this path; ShowViewer sends it with
                            // RequestEx directly, and its reply rebuilds the repository in
                            // Response.
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM)
                        {
                            // Login info comes from the local XML database whose path is stored in
                            // the registry; it is read again on every request instead of being
                            // cached.
                            string strDBFilePath = CommUtil.GetDBFilePathRegValue();

                            m_LocalDBManager = new XMLManager(strDBFilePath);

                            LogInInfo info = m_LocalDBManager.GetLogInInfo();

                            m_Messenger.OnGetLogInInfo(info);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_SCHEDULE)
                        {
                            DisplayConfigReqLog(ReqObj);

                            // The backup schedule list and the backup option are read from
                            // ScheduleBackup and handed to the UI at once, each framed by a
                            // request log entry and a response log entry.
                            List<SBBackupList> sbList = m_ScheduleBackup.GetScheduleBackupList();

                            m_Messenger.GetBackupScheduleList(sbList);
                            DisplayConfigResLog(ReqObj);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_SCHEDULE_STATUS)
                        {
                            DisplayConfigReqLog(ReqObj);
                            // The first data item must be a SystemInfo; only its m_bViewCamName2
                            // flag is passed on. Nothing comes back here: the status request is
                            // started and this call returns 0.
                            SystemInfo sysInfo = (SystemInfo)ReqObj.m_lstData[0];
                            m_ScheduleBackup.GetBackupStatus(sysInfo.m_bViewCamName2);
                            DisplayConfigResLog(ReqObj);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.CANCEL_BACKUP_SCHEDULE)
                        {
                            DisplayConfigReqLog(ReqObj);
                            m_ScheduleBackup.StopBackupStatus();
                            DisplayConfigResLog(ReqObj);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_OPTION)
                        {
                            DisplayConfigReqLog(ReqObj);

                            SBOption sbOption = m_ScheduleBackup.GetBackupOption();

                            m_Messenger.GetBackupOption(sbOption);
                            DisplayConfigResLog(ReqObj);
                            return 0;
                        }
                        else if ((UInt32)ReqObj.m_nSubCommand == (UInt32)MsSubReqType.GET_DISK_INFO)
                        {
                            // The first data item is the media-server unit chosen in the UI. Its
                            // ids go into a REQ_GET with MS_DISK_DEVICE_INFO and an empty
                            // DiskInfoList as XML, and the rewritten RES_MS_CONFIG request is sent
                            // at the end; the REQ_GET branch of Response_MediaServer handles the
                            // reply.
                            CommonLib.BaseUnit unit = ((CommonLib.BaseUnit)ReqObj.m_lstData[0]); /* 선택한 MS UUID */

                            MediaServerConfig ObjMsConfig = new MediaServerConfig();

                            ObjMsConfig.Uuid = unit.Uuid;
                            ObjMsConfig.ParentUuid = unit.ParentUuid;

                            ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.REQ_GET;
                            ObjMsConfig.m_nMsSubCommand = (UInt32)MsSubReqType.MS_DISK_DEVICE_INFO;

                            DiskInfoList msDiskList = new DiskInfoList(); ;
                            ObjMsConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<DiskInfoList>(msDiskList);

                            ReqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                            ReqObj.m_lstData.Clear();
                            ReqObj.m_lstData.Add(ObjMsConfig);
                        }
                        else if ((UInt32)ReqObj.m_nSubCommand == (UInt32)MsSubReqType.GET_RECORD_INFO)
                        {
                            CommonLib.BaseUnit unit = ((CommonLib.BaseUnit)ReqObj.m_lstData[0]); /* 선택한 MS UUID */
                            // Only the record-info path checks for a null unit and quietly returns
                            // 0 in that case.
                            if (unit == null) return 0;

                            MediaServerConfig ObjMsConfig = new MediaServerConfig();

                            ObjMsConfig.Uuid = unit.Uuid;
                            ObjMsConfig.ParentUuid = unit.ParentUuid;

                            ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.REQ_GET;
                            ObjMsConfig.m_nMsSubCommand = (UInt32)MsSubReqType.MS_RECORD_INFO;

                            RecordInfo msRecordInfo = new RecordInfo();
                            msRecordInfo.Type = 0x29;
                            ObjMsConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<RecordInfo>(msRecordInfo);

                            ReqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                            ReqObj.m_lstData.Clear();
                            ReqObj.m_lstData.Add(ObjMsConfig);
                        }
                        else if ((UInt32)ReqObj.m_nSubCommand == (UInt32)MsSubReqType.GET_MS_CAM_LIST)
                        {
                            // The camera list of the chosen server is requested as MS_CAM_CONFIG
                            // with an empty MsUnit as XML; the variant below differs only in
                            // asking for MS_CAM_CONFIG_FOR_ALL.
                            CommonLib.BaseUnit unit = ((CommonLib.BaseUnit)ReqObj.m_lstData[0]); /* 선택한 MS UUID */

                            MediaServerConfig ObjMsConfig = new MediaServerConfig();

                            ObjMsConfig.Uuid = unit.Uuid;
                            ObjMsConfig.ParentUuid = unit.ParentUuid;

                            ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.REQ_GET;
                            ObjMsConfig.m_nMsSubCommand = (UInt32)MsSubReqType.MS_CAM_CONFIG;

                            MsUnit msCameraInfo = new MsUnit();
                            ObjMsConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<MsUnit>(msCameraInfo);

                            ReqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                            ReqObj.m_lstData.Clear();
                            ReqObj.m_lstData.Add(ObjMsConfig);
                        }
                        else if ((UInt32)ReqObj.m_nSubCommand == (UInt32)MsSubReqType.GET_MS_CAM_LIST_OF_ALL)
                        {
                            CommonLib.BaseUnit unit = ((CommonLib.BaseUnit)ReqObj.m_lstData[0]); /* 선택한 MS UUID */

                            MediaServerConfig ObjMsConfig = new MediaServerConfig();

                            ObjMsConfig.Uuid = unit.Uuid;
                            ObjMsConfig.ParentUuid = unit.ParentUuid;

                            ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.REQ_GET;
                            ObjMsConfig.m_nMsSubCommand = (UInt32)MsSubReqType.MS_CAM_CONFIG_FOR_ALL;

                            MsUnit msCameraInfo = new MsUnit();
                            ObjMsConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<MsUnit>(msCameraInfo);

                            ReqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                            ReqObj.m_lstData.Clear();
                            ReqObj.m_lstData.Add(ObjMsConfig);
                        }
                        else if ((UInt32)ReqObj.m_nSubCommand == (UInt32)MsSubReqType.GET_SSL_OPTION_CONFIG)
                        {
                            // The SSL option of the chosen server is requested with an empty
                            // MsSSLCfg as XML; the reply is stored in the repository and passed to
                            // the UI.
                            CommonLib.BaseUnit unit = ((CommonLib.BaseUnit)ReqObj.m_lstData[0]); /* 선택한 MS UUID */

                            MediaServerConfig ObjMsConfig = new MediaServerConfig();

                            ObjMsConfig.Uuid = unit.Uuid;
                            ObjMsConfig.ParentUuid = unit.ParentUuid;

                            ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.REQ_GET;
                            ObjMsConfig.m_nMsSubCommand = (UInt32)MsSubReqType.MS_SSL_OPTION_CONFIG;

                            MsSSLCfg msSSLCfgInfo = new MsSSLCfg();
                            ObjMsConfig.m_strXmlData = XmlLib.XMLSerializeManager.SerializeString<MsSSLCfg>(msSSLCfgInfo);
         
                            ReqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                            ReqObj.m_lstData.Clear();
                            ReqObj.m_lstData.Add(ObjMsConfig);
                        }
                        // Both the rewritten media-server requests and GET_UNIT_LIST subtypes not
                        // listed here leave the switch and are sent.
                        break;
                    }
                case REQ_TYPE.UPDATE_UNIT:
                    {
                        // With an empty data list only the logs are written. After a successful
                        // update the UI normally gets the whole schedule list. A failed update
                        // sends just the submitted item back. ApplyScheduleBackup runs in both of
                        // these cases.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_SCHEDULE)
                        {
                            DisplayConfigReqLog(ReqObj);
                            if (ReqObj.m_lstData.Count != 0)
                            {
                                SBBackupList sbData = (SBBackupList)ReqObj.m_lstData[0];

                                if (m_ScheduleBackup.UpdateBackupList(sbData))
                                {
                                    List<SBBackupList> sbList = m_ScheduleBackup.GetScheduleBackupList();
                                    // When the first assignment is an ENABLE or UNABLE toggle,
                                    // only the changed item is sent to the UI. The early return
                                    // also skips ApplyScheduleBackup and the response log for that
                                    // toggle.
                                    if (sbData.m_lstSBAssignTable.Count != 0)
                                    {
                                        // Operation Value 1 : Check / 2 : UnCheck
                                        if (sbData.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.ENABLE ||
                                            sbData.m_lstSBAssignTable[0].m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.UNABLE)
                                        {
                                            sbList.Clear();
                                            sbList.Add(sbData);
                                            m_Messenger.UpdateBackupScheduleList(sbList);
                                            return 0;
                                        }
                                   }

                                    m_Messenger.UpdateBackupScheduleList(sbList);
                                }
                                else
                                {
                                    List<SBBackupList> sbList = new List<SBBackupList>();
                                    sbList.Add(sbData);

                                    m_Messenger.UpdateBackupScheduleList(sbList);
                                }

                                m_ScheduleBackup.ApplyScheduleBackup();
                            }

                            DisplayConfigResLog(ReqObj);

                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_OPTION)
                        {
                            DisplayConfigReqLog(ReqObj);

                            // An empty data list returns 0 after only the request log; otherwise
                            // the option is stored and the submitted data is echoed to the UI as a
                            // unit-list update.
                            if (ReqObj.m_lstData.Count == 0)
                            {
                                return 0;
                            }

                            SBOption sbOption = (SBOption)ReqObj.m_lstData[0];

                            m_ScheduleBackup.UpdateBackupOption(sbOption);
                            DisplayConfigResLog(ReqObj);
                            m_Messenger.UpdateUnitList(ReqObj.m_lstData);
                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA)
                        {
                            // The shortcut is checked against the repository with the camera's own
                            // Uuid. A clash sets DB_ERR_ALREADY_EXIST_UNIT_SHORTCUT and reports
                            // straight back to the UI without sending. A unique shortcut falls
                            // through and the request is sent.
                            Camera camera = (Camera)ReqObj.m_lstData[0];

                            bool bIsDuplicateCameraShortCut = m_Repository.IsDuplicateCameraShortCut(camera.Uuid, camera.m_strShortCut);
                            if (bIsDuplicateCameraShortCut)
                            {
                                // 4136	DB_ERR_ALREADY_EXIST_UNIT_SHORTCUT
                                ReqObj.m_nResCode = RES_CODE.DB_ERR_ALREADY_EXIST_UNIT_SHORTCUT;
                                m_Messenger.OnResponse(ReqObj);
                                return 0;
                            }
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM)
                        {
                            // Language and the camera-name option are pushed into ScheduleBackup
                            // first; the SYSTEM update itself is still sent afterwards.
                            SystemInfo systemInfo = (SystemInfo)ReqObj.m_lstData[0];
                            
                            m_ScheduleBackup.ChangeLanguage(systemInfo.m_nLanguage);
                            m_ScheduleBackup.ChangeUseDevicesName(systemInfo.m_bViewCamName2);
                        }
                      
                        break;
                    }
                case REQ_TYPE.INSERT_UNIT:
                    {
                        // New backup schedules are stored locally in ScheduleBackup and echoed to
                        // the UI as a one-item list; they are never sent on.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_SCHEDULE)
                        {
                            DisplayConfigReqLog(ReqObj);
                            SBBackupList sbData = (SBBackupList)ReqObj.m_lstData[0];
                            m_ScheduleBackup.AddBackupList(sbData);
                            List<SBBackupList> sbList = new List<SBBackupList>();
                            sbList.Add(sbData);
                            m_Messenger.AddBackupScheduleList(sbList);
                            
                            DisplayConfigResLog(ReqObj);

                            return 0;
                        }
                        else if ((UInt32)ReqObj.m_nSubCommand == (UInt32)MsSubReqType.ARCHIVING_SCHEDULE)
                        {
                            // Rewriting the command sends the archiving-schedule insert built by
                            // RequestCall to the media server as a RES_MS_CONFIG request.
                            ReqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                        }
                        break;
                    }
                case REQ_TYPE.DEL_UNIT:
                    {
                        // Deleting a backup schedule is, like inserting one, handled only by
                        // ScheduleBackup and reported to the UI as a one-item list.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_SCHEDULE)
                        {
                            DisplayConfigReqLog(ReqObj);
                            SBBackupList sbData = (SBBackupList)ReqObj.m_lstData[0];
                            m_ScheduleBackup.DeleteList(sbData);
                            List<SBBackupList> sbList = new List<SBBackupList>();
                            sbList.Add(sbData);

                            m_Messenger.DeleteBackupScheduleList(sbList);
                            DisplayConfigResLog(ReqObj);

                            return 0;
                        }
                        else if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.MEDIASERVER)
                        {
                            // A media-server delete is sent with its original data replaced by a
                            // single empty MediaServerConfig.
                            MediaServerConfig ObjMsConfig = new MediaServerConfig();
                            ReqObj.m_lstData.Clear();
                            ReqObj.m_lstData.Add(ObjMsConfig);
                        }
                        else if ((UInt32)ReqObj.m_nSubCommand == (UInt32)MsSubReqType.ARCHIVING_SCHEDULE)
                        {
                            ReqObj.m_nCommand = REQ_TYPE.RES_MS_CONFIG;
                        }

                        break;
                    }

                case REQ_TYPE.PTZ_CONTROL:
                case REQ_TYPE.PTZ_PRESET_CONTROL:
                    {
                        // PTZ requests are never sent from here: an exact PtzCtrl (a subclass
                        // fails the GetType test) goes to the messenger's PTZ handler, and
                        // anything else is dropped, with 0 returned in both cases.
                        if (((ReqObj.m_lstData[0]).GetType() == typeof(PtzCtrl)))
                        {
                            DisplayConfigReqLog(ReqObj);
                            m_Messenger.ReqIMVPtzControl((PtzCtrl)ReqObj.m_lstData[0]);
                            DisplayConfigResLog(ReqObj);
                        }
                        return 0;
                    }

                case REQ_TYPE.IMPORT_FACTORY_CONFIG:
                    {
                        // Only the BACKUP_OPTION subtype is handled here, by resetting
                        // ScheduleBackup's XML database; every other factory import is sent on.
                        if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_OPTION)
                        {
                            DisplayConfigReqLog(ReqObj);
                            m_ScheduleBackup.InitXmlDataBase();
                            DisplayConfigResLog(ReqObj);
                            return 0;
                        }
                        break;
                    }

                case REQ_TYPE.GET_EVENT_TABLE:
                    {
                        // The event table is read from DataCenter and returned to the UI without a
                        // round trip.
                        m_Messenger.OnResEventTable(m_DataCenter.EvtTable);
                        return 0;
                    }

                case REQ_TYPE.DELETE_LAYOUT:
                    {
                        // Deleting a layout sends no request of its own. For each user group the
                        // repository links to the layout, an UPDATE_UNIT/LAYOUT_ASSIGN request
                        // with OPERATION.DELETE and the layout's parent and node ids is sent; for
                        // example, two linked groups produce two such requests.
                        Layout layout = (Layout)ReqObj.m_lstData[0];
                        List<Guid> userGroupUuidList = m_Repository.GetUserGroupGuidListbyLayoutGroupUID(layout.ParentUuid, layout.Uuid);
                        LayoutTableInfo layoutTableInfo = new LayoutTableInfo();

                        for (int i = 0; i < userGroupUuidList.Count; i++)
                        {
                            layoutTableInfo.Operation = LayoutTableInfo.OPERATION.DELETE;
                            layoutTableInfo.Uuid = userGroupUuidList[i];

                            LayoutTableInfo.LayoutAssignInfo assignInfo = new LayoutTableInfo.LayoutAssignInfo();
                            assignInfo.ParentNodeGuid = layout.ParentUuid;
                            assignInfo.NodeGuid = layout.Uuid;
                            layoutTableInfo.LayoutAssignList.Add(assignInfo);

                            RequestObj layoutReqObj = new RequestObj(REQ_TYPE.UPDATE_UNIT, SUB_REQ_TYPE.LAYOUT_ASSIGN);
                            layoutReqObj.m_lstData.Add(layoutTableInfo);
                            RequestEx(ref layoutReqObj, MAN_TYPE.UI);
                        }
                        return 0;
                    }
                default:
                    break;
            }


            // Everything not answered above is sent through the base class towards MAN_TYPE.UI,
            // and its result code is returned.
            return RequestEx(ref ReqObj, MAN_TYPE.UI);
        }


        /// <summary>
        /// Response 처리
        /// </summary>
        /// <param name="ResObj">RequestObj reqObj</param>
        /// <returns>ERR_CODE</returns>
        private int Response(RequestObj ResObj)
        {
            // A reply of HTTP_NOT_FOUND to an insert, update or delete is filtered first. Layout
            // replies carry on; recording-server and recorder replies are logged and carry on; all
            // others are logged and dropped.
            if ((ResObj.m_nCommand == REQ_TYPE.INSERT_UNIT || ResObj.m_nCommand == REQ_TYPE.UPDATE_UNIT || ResObj.m_nCommand == REQ_TYPE.DEL_UNIT) && ResObj.m_nResCode == RES_CODE.RIM_ERRCODE_HTTP_NOT_FOUND)
            {
                if (ResObj.m_nSubCommand != SUB_REQ_TYPE.LAYOUT)
                {
                    DisplayConfigResLog(ResObj);
                    if (ResObj.m_nSubCommand != SUB_REQ_TYPE.RECORDING_SERVER && ResObj.m_nSubCommand != SUB_REQ_TYPE.RECORDER)
                    {
                        return 0;
                    }
                }
            }
            else if (ResObj.m_nResCode == RES_CODE.XNP_ERR_RESPONSE_TIMEOUT && ResObj.m_nCommand == REQ_TYPE.UPDATE_UNIT)
            {
                m_Messenger.OnResponse(ResObj);
                return 0;
            }

            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.LOGIN:
                    {
                        // The LOGIN reply is passed as an array of the result code, lock time and
                        // failure count, read from the first data item as a LogInInfo.
                        object[] arrObj = new object[] { (int)ResObj.m_nResCode, (int)((LogInInfo)ResObj.m_lstData[0]).m_nLockTime, (int)((LogInInfo)ResObj.m_lstData[0]).m_nLogInFailCnt };
                        // LOGIN 응답은 user에 대한 로그인 성공여부 응답이다.
                        m_Messenger.LogInRespone(arrObj);
                        break;
                    }
                case REQ_TYPE.INSERT_UNIT:
                    {
                        // The repository changes and the added-unit notices below happen only for
                        // SUCCESS; the later OnResponse and media-server steps run whatever the
                        // result code.
                        if ( ResObj.m_nResCode == RES_CODE.SUCCESS )
                        {
                            List<BaseObj> targetList = new List<BaseObj>();
                            IEnumerable<BaseObj> addUnitList = null;

                            // For recorders, channels whose repository activation status is false
                            // are picked from the raw reply before anything is added. List.FindAll
                            // builds its result at once, so the later AddChannel calls do not
                            // change this selection.
                            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.RECORDER)
                            {
                                addUnitList = ResObj.m_lstData.FindAll(delegate(BaseObj u)
                                {
                                    if (u is Camera || u is Sensor || u is Relay || u is Epos)
                                        return !m_Repository.GetCurrentActivationStatus(u.Uuid);
                                    return false;
                                });

                                m_Messenger.AddUnitList(addUnitList);
                            }

                            // Units and configs are stored and then read back from the repository,
                            // so the UI list holds the repository's instances; entities are only
                            // stored.
                            for (int i = 0; i < ResObj.m_lstData.Count; i++)
                            {
                                if (ResObj.m_lstData[i] is BaseUnit)
                                {
                                    m_Repository.AddChannel((BaseUnit)ResObj.m_lstData[i]);
                                    targetList.Add(m_Repository.GetUnit(((BaseUnit)ResObj.m_lstData[i]).Uuid));
                                }
                                else if (ResObj.m_lstData[i] is BaseConfig)
                                {
                                    m_Repository.AddConfiguration((BaseConfig)ResObj.m_lstData[i]);
                                    targetList.Add(m_Repository.GetConfig(((BaseConfig)ResObj.m_lstData[i]).Uuid));
                                }
                                else if (ResObj.m_lstData[i] is BaseEntity)
                                {
                                    m_Repository.AddEntity((BaseEntity)ResObj.m_lstData[i]);
                                }
                            }

                            // For every other insert, channels are shown only when the repository
                            // reports them active, while configs and other units are always shown.
                            // Entities never reach this list because they were not added to
                            // targetList.
                            if (ResObj.m_nSubCommand != SUB_REQ_TYPE.RECORDER)
                            {
                                addUnitList = targetList.FindAll(delegate(BaseObj u)
                                {
                                    if (u is Camera || u is Sensor || u is Relay || u is Epos)
                                        return m_Repository.GetCurrentActivationStatus(u.Uuid);
                                    if (u is BaseEntity)
                                        return false;
                                    return true;
                                });

                                m_Messenger.AddUnitList(addUnitList);
                            }             

                        }

                        // Before these replies reach the UI, channel objects with the VIDEO_DEC
                        // capability bit are removed. Camera is matched with is, which includes
                        // subclasses, while Sensor, Relay and Epos must match exactly. Except also
                        // folds repeated entries of the list into one.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.RECORDING_SERVER ||
                            ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE ||
                            ResObj.m_nSubCommand == SUB_REQ_TYPE.RECORDER ||
                            ResObj.m_nSubCommand == SUB_REQ_TYPE.LAYOUT ||
                            ResObj.m_nSubCommand == (SUB_REQ_TYPE)EventActionType.ADD_FACTORYDEVICE ||
                            ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_EMAIL)
                        {
                            ResObj.m_lstData = ResObj.m_lstData.Except(ResObj.m_lstData.FindAll(delegate(BaseObj u)
                            {
                                if (u is Camera || u.GetType() == typeof(Sensor) || u.GetType() == typeof(Relay) || u.GetType() == typeof(Epos))
                                    return (((long)((BaseUnit)u).Capability & (long)DEV_CAPABILITY.VIDEO_DEC) == (long)DEV_CAPABILITY.VIDEO_DEC);
                                return false;
                            })).ToList();
                    
                            m_Messenger.OnResponse(ResObj);
                        }

                        if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_SITE )
                        {
                            m_Messenger.OnResponse(ResObj);
                        }

                        // Adding a recording server may create connected media servers, so their
                        // object info is requested next.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.RECORDING_SERVER)
                        {
                            ReqMediaServerInfoList(ResObj.m_lstData);
                        }
                        break;
                    }
                case REQ_TYPE.UPDATE_UNIT:
                    {
                        // Preset-group replies, and replies whose first item is exactly a
                        // VideoSetInfo, end here with no repository or UI change.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.PRESET_GROUP) 
                        {
                            return 0;
                        }

                        if (((ResObj.m_lstData[0]).GetType() == typeof(VideoSetInfo)))
                        {
                            return 0;
                        }

                        // Every item of a federation-site update must be a BaseConfig. The
                        // repository copy is updated, and then the complete site list, not just
                        // the changed items, is resent to the UI.
                        if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_SITE)
                        {
                            List<BaseConfig> targetList = new List<BaseConfig>();

                            for (int i = 0; i < ResObj.m_lstData.Count; i++)
                            {
                                targetList.Add((BaseConfig)ResObj.m_lstData[i]);
                            }
                            m_Repository.UpdateFederationObjects(targetList);

                            List<BaseConfig> federationUnitList = m_Repository.GetFederationList(typeof(FederationSiteInfo));
                            m_Messenger.GetFederationUnitList(federationUnitList);
                        }
                        else if ((UInt32)ResObj.m_nSubCommand == (UInt32)EventActionType.SET_FACE_DETECTION_RESULT || (UInt32)ResObj.m_nSubCommand == (UInt32)EventActionType.SET_OVERLAP_DETECTION_EVAL)
                        {
                            m_Messenger.UpdateUnitList(ResObj.m_lstData);
                        }
                        else
                        {
                            // Any code except DB_ERR_NOT_EXIST_ITEM, failures included, updates
                            // the repository: units and configs are updated in separate batches,
                            // and the raw reply list then goes to the UI.
                            if (ResObj.m_nResCode != RES_CODE.DB_ERR_NOT_EXIST_ITEM)
                            {
                                List<BaseUnit> updateChannel = new List<BaseUnit>();
                                List<BaseConfig> updateConfig = new List<BaseConfig>();

                                for (int i = 0; i < ResObj.m_lstData.Count; i++)
                                {
                                    if (ResObj.m_lstData[i] is BaseUnit)
                                        updateChannel.Add((BaseUnit)ResObj.m_lstData[i]);

                                    if (ResObj.m_lstData[i] is BaseConfig)
                                        updateConfig.Add((BaseConfig)ResObj.m_lstData[i]);

                                }

                                if (updateChannel.Count > 0)
                                    m_Repository.UpdateChannels(updateChannel);

                                if (updateConfig.Count > 0)
                                    m_Repository.UpdateConfigurations(updateConfig);

                                m_Messenger.UpdateUnitList(ResObj.m_lstData);
                            }
                        }

                        // For these subtypes the raw reply is also passed to the UI, and connected
                        // media servers in it are asked for their object info again.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.RECORDING_SERVER
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.RECORDER
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.LAYOUT
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_EMAIL
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.USER_GROUP
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.PANORAMA
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.SEQUENCE
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.FACTORY
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.JOYSTICK
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.KEYBOARD
                             || ResObj.m_nSubCommand == SUB_REQ_TYPE.NEW_UNIT
                             || (UInt32)ResObj.m_nSubCommand == (UInt32)EventActionType.UPDATE_FACTORYDEVICE
                            )
                        {
                            m_Messenger.OnResponse(ResObj);
                            ReqMediaServerInfoList(ResObj.m_lstData);
                        }

                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.USER)
                        {
                            // The first item must be a User, and m_LoginUser must already be set
                            // by a LOGIN event. When the logged-in account itself was changed, a
                            // LOGOUT request is sent and the UI is told to log out and close with
                            // DB_ERR_USER_DELETED.
                            User user = (User)ResObj.m_lstData[0];
                            if (user.Uuid == m_LoginUser.Uuid)
                            {
                                    // The null argument binds to the IEnumerable<BaseObj>
                                    // overload, because that type is more specific than object;
                                    // LOGOUT matches none of its branches, so Request sends it
                                    // through RequestEx.
                                    RequestCall(REQ_TYPE.LOGOUT, SUB_REQ_TYPE.NONE, null);
                                    // Although Response already runs on the dispatcher,
                                    // BeginInvoke queues the UI logout to run after the current
                                    // reply has been fully handled.
                                    m_mainThreadDispatcher.BeginInvoke(new Action(() =>
                                    {
                                        m_Messenger.OnLogoutResponse(RES_CODE.DB_ERR_USER_DELETED);
                                        m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.DB_ERR_USER_DELETED);
                                    }));
                            }
                        }

                        // Device, camera and sensor updates also go to the device-specific
                        // handler, so a CAMERA reply reaches the UI both here and through the
                        // OnResponse call above.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE || ResObj.m_nSubCommand == SUB_REQ_TYPE.CAMERA || ResObj.m_nSubCommand == SUB_REQ_TYPE.SENSOR)
                        {
                            m_Messenger.UpdateDeviceResponse(ResObj);
                        }
                        if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.GET_FEDERATION || (UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_SITE
                            || (UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_REQUEST || (UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.GET_FEDERATION_EVENT)
                        {
                            m_Messenger.OnResponse(ResObj);
                        }
                        break;
                    }
                case REQ_TYPE.DEL_UNIT:
                    {
                        // Federation deletes change the repository only on SUCCESS, while all
                        // other deletes are removed whatever the code. For example, a RECORDER
                        // delete answered with HTTP_NOT_FOUND passes the filter at the top and is
                        // removed, whereas a CAMERA delete with that code was already dropped
                        // there.
                        if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_SITE || (UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_REQUEST )
                        {
                            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
                            {
                                m_Repository.DeleteObjectList(ResObj.m_lstData);
                                m_Messenger.DeleteUnitList(ResObj.m_lstData);
                            }
                        }
                        else
                        {
                            m_Repository.DeleteObjectList(ResObj.m_lstData);
                            m_Messenger.DeleteUnitList(ResObj.m_lstData);
                        }

                        if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_SITE || (UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_REQUEST)
                        {
                            m_Messenger.OnResponse(ResObj);
                        }
                        break;
                    }
                case REQ_TYPE.GET_UNIT_LIST:
                    {
                        // The DOWNLOAD reply completes the login that a LOGIN event began through
                        // ShowViewer. The cache is rebuilt from scratch out of the reply's units
                        // and configs plus DataCenter's entities; the two queries are deferred and
                        // are only enumerated inside AddObjectAll3.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DOWNLOAD)
                        {
                            m_Repository.ClearAllObjects();

                            IEnumerable<BaseObj> units = from u in ResObj.m_lstData where u is BaseUnit select u;
                            IEnumerable<BaseObj> configurations = from c in ResObj.m_lstData where c is BaseConfig select c;

                            List<BaseEntity> entities = m_DataCenter.GetAllEntityList();

                            m_Repository.AddObjectAll3(units, configurations, entities);

                            // A repository with no more units than INIT_SM_UNIT_CNT is reported to
                            // the login screen as UNITHELPER_ERR_NOT_FOUND; a larger one is
                            // reported as SUCCESS. The lock time and failure count are zero in
                            // both cases.
                            if (m_Repository.Units.Count <= DEF_VALUE.INIT_SM_UNIT_CNT)
                            {
                                object[] arrObj = new object[] { RES_CODE.UNITHELPER_ERR_NOT_FOUND, 0, 0 };
                                m_Messenger.LogInRespone(arrObj);
                            }
                            else
                            {
                                object[] arrObj = new object[] { RES_CODE.SUCCESS, 0, 0 };
                                m_Messenger.LogInRespone(arrObj);
                            }

                            ReqMediaServerInfoList(ResObj.m_lstData);
                        }
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.EVENT_EMAIL)
                        {
                            m_Messenger.GetEventEmail(ResObj.m_lstData);
                        }
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SCHEDULE)
                        {
                            m_Messenger.OnResponse(ResObj);
                        }
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.PRESET_GROUP)
                        {
                            // The preset group is passed on only when the first item is exactly a
                            // PresetGroupCtrl.
                            if (((ResObj.m_lstData[0]).GetType() == typeof(PresetGroupCtrl)))
                                m_Messenger.GetPresetGroup((PresetGroupCtrl)ResObj.m_lstData[0]);
                        }
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_SCHEDULE)
                        {
                            m_Messenger.GetBackupScheduleList(ResObj.m_lstData);
                        }
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.BACKUP_SCHEDULE_STATUS)
                        {
                            m_Messenger.GetBackupStatus(ResObj.m_lstData);
                        }
                        else if (ResObj.m_nSubCommand == (SUB_REQ_TYPE)EventActionType.BRODCASTCONTINUESRECORDING_STATUS)
                        {
                            m_Messenger.ResGetBrodcastFilePath((EventActionTable)ResObj.m_lstData[0]);
                        }
                        else if (ResObj.m_nSubCommand == (SUB_REQ_TYPE)EventActionType.UPDATE_GIS_SERVER_INFO)
                        {
                            // 빈 리스트 예외 처리
                            if (ResObj.m_lstData.Count != 0)
                                m_Messenger.GetGISServerInfo((GISServerInfo)ResObj.m_lstData[0]);
                        }
                        else if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_REQUEST)
                        {
                            m_Messenger.GetFederationRequestList(ResObj.m_lstData);
                        }
                        else if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.FEDERATION_SITE )
                        {
                            // A successful site list replaces the federation cache completely: it
                            // is cleared and then refilled item by item, so sites missing from the
                            // reply disappear.
                            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
                            {
                                m_Repository.ClearFederationList();
                                for (int i = 0; i < ResObj.m_lstData.Count; i++)
                                {
                                    BaseConfig targetObject = (BaseConfig)ResObj.m_lstData[i];
                                    m_Repository.AddFederationObject(targetObject);
                                }
                                m_Messenger.GetFederationUnitList(ResObj.m_lstData);
                            }
                        }
                        else if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.GET_FEDERATION_EVENT)
                        {
                            m_Messenger.GetFederationEventList(ResObj.m_lstData);
                        }
                        else if ((UInt32)ResObj.m_nSubCommand == (UInt32)FederationReqType.GET_FEDERATION_ACTION)
                        {
                            m_Messenger.OnResponse(ResObj);
                        }
                        else if ((UInt32)ResObj.m_nSubCommand == (UInt32)EventActionType.UPDATE_UNIT_LIST )
                        {
                            m_Messenger.GetUnitList(ResObj.m_lstData);
                        }

                        break;                    
                    }
                case REQ_TYPE.GET_VIDEO_INFO:
                    {
                        m_Messenger.OnGetVideoList((VideoProfile)ResObj.m_lstData[0]);
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }
                case REQ_TYPE.GETDEVICECAMERAPRESETLIST: 
                    {
                        // Only an exact PtzCtrl is handled: an ADD_POSITION action returns an
                        // absolute position, any other action returns the preset list, and both
                        // also go through OnResponse.
                        if ((((ResObj.m_lstData[0]).GetType() == typeof(PtzCtrl))))
                        {
                            if (((PtzCtrl)ResObj.m_lstData[0]).m_nAction == DllSystemMan.CoreController.PTZ_ACTION.ACTION_ERPTZ_ADD_POSITION)
                                m_Messenger.GetAbsPosition((PtzCtrl)ResObj.m_lstData[0]);
                            else
                                m_Messenger.ResCameraPresetList(ResObj);
                            m_Messenger.OnResponse(ResObj);
                        }
                        break;
                    }

                case REQ_TYPE.GET_UNIT:
                case REQ_TYPE.GET_UNIT_INFO:
                    {
                        // Non-unit items are skipped. The units update the repository and the UI,
                        // and the reply goes to the UI. GET_UNIT and GET_UNIT_INFO also ask
                        // connected media servers for object info, which the status variants below
                        // do not.
                        List<BaseUnit> updateLst = new List<BaseUnit>();

                        foreach (BaseObj obj in ResObj.m_lstData)
                        {
                            if (!(obj is BaseUnit))
                                continue;
                            updateLst.Add((BaseUnit)obj);
                        }
                        m_Repository.UpdateChannels(updateLst);
                        m_Messenger.UpdateUnitList(updateLst);
                        m_Messenger.OnResponse(ResObj);
                        ReqMediaServerInfoList(ResObj.m_lstData);
                        break;
                    }

               case REQ_TYPE.GET_UNIT_STATUS:
               case REQ_TYPE.GET_UNIT_STATUS_INFO:
                    {
                        List<BaseUnit> updateLst = new List<BaseUnit>();

                        foreach (BaseObj obj in ResObj.m_lstData)
                        {
                            if (!(obj is BaseUnit))
                                continue;
                            updateLst.Add((BaseUnit)obj);
                        }

                        m_Repository.UpdateChannels(updateLst);
                        m_Messenger.UpdateUnitList(updateLst);
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }

                case REQ_TYPE.INSTALL_S1_DEVICE :
                    {
                        // An install reply whose first item is exactly a SwUpgrade ends the
                        // upgrade unless its code is FAIL_SW_UPGRADE, so after a failure the flag
                        // stays set.
                        if (((ResObj.m_lstData[0]).GetType() == typeof(SwUpgrade)))
                        {
                            if (ResObj.m_nResCode != RES_CODE.FAIL_SW_UPGRADE)
                            {
                                m_bSWUpgading = false;
                            }
                            m_Messenger.ResDevUpdate(ResObj);
                        }
                        break;
                    }
                case REQ_TYPE.EXPORT_S1_CONFIG:
                    {
                        // Device exports and imports reach the UI only when the first item has the
                        // exact expected type; system ones are passed on as they are.
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE)
                        {
                            if (((ResObj.m_lstData[0]).GetType() == typeof(CfgExport)))
                                m_Messenger.ResConfigExport(ResObj);
                        }
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM)
                        {
                            m_Messenger.OnResponse(ResObj);
                        }
                        break;
                    }
                case REQ_TYPE.IMPORT_S1_CONFIG:
                    {
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.DEVICE)
                        {
                            if (((ResObj.m_lstData[0]).GetType() == typeof(CfgImport)))
                                m_Messenger.ResConfigImport(ResObj);
                        }
                        else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM)
                        {
                            m_Messenger.OnResponse(ResObj);
                        }                     
                        break;
                    }
                case REQ_TYPE.IMPORT_FACTORY_CONFIG:
                    {
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SYSTEM)
                        {
                            m_Messenger.OnResponse(ResObj);
                        }
                        break;
                    }
                case REQ_TYPE.MEDIA_CONTROL:
                    {
                        if((((ResObj.m_lstData[0]).GetType() == typeof(MediaReq)))){
                            m_Messenger.OnResponse(ResObj);
                        }

                        break;
                    }

                case REQ_TYPE.MEDIA_BROADCAST_CONTROL:
                    {
                        if ((((ResObj.m_lstData[0]).GetType() == typeof(MediaReq)))){
                           m_Messenger.OnResponse(ResObj);
                        }
                        
                        break;
                    }

                case REQ_TYPE.RES_TEST_EVENT_EMAIL:
                    {
                        m_Messenger.TestEventEmail(ResObj);

                        break;
                    }

                case REQ_TYPE.RES_USER_UPDATE_PWD:
                    {
                        m_Messenger.OnPasswordChangeResponse(ResObj.m_nResCode);

                        break;
                    }

                case REQ_TYPE.RES_TEST_DDNS_CONN:
                    {
                        if ((((ResObj.m_lstData[0]).GetType() == typeof(DdnsTest))))
                            m_Messenger.ResDDNSTest((DdnsTest)ResObj.m_lstData[0]);
                        break;
                    }

                case REQ_TYPE.RES_MS_CONFIG:
                    {
                        // Media-server replies are handled in Response_MediaServer; the code it
                        // returns leaves Response, but OnResponse does not pass it on.
                        return Response_MediaServer(ResObj);
                    }
                case REQ_TYPE.RES_IMAGE_SETTINGS:
                case REQ_TYPE.SET_IMAGE_SETTINGS:
                case REQ_TYPE.RESET_IMAGE_SETTINGS:
                case REQ_TYPE.GET_PTZ_IMAGE_OPTIONS:
                case REQ_TYPE.GET_PTZ_IMAGE_FOCUS_OPTIONS:
                case REQ_TYPE.SET_PTZ_IMAGE_FOCUS:
                {
                    m_Messenger.ResImageSettings(ResObj);
                    break;
                }

                case REQ_TYPE.INSERT_EVENT_TABLE:
                case REQ_TYPE.UPDATE_EVENT_TABLE:
                case REQ_TYPE.DELETE_EVENT_TABLE:
                    {
                        m_Messenger.UpdateUnitList(ResObj.m_lstData);
                        break;
                    }
                case REQ_TYPE.RES_DEVICE_CONTROL:
                case REQ_TYPE.RES_DEVICE_TIME_SYNC:
                    {
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }
                case REQ_TYPE.CHANGE_MG_INFO:
                    {
                        // The media-gateway change is applied to the repository before the UI is
                        // told, so the UI's handler already sees the updated cache.
                        m_Repository.UpdateChangeMGInfo((ChangeMediagatewayInfo)ResObj.m_lstData[0]);
                        m_Messenger.ResChangeMGInfo(ResObj);
                        break;
                    }
                case REQ_TYPE.RES_DEVICE_CHECK:
                case REQ_TYPE.REQ_GET_LICENSE_INFO:
                    {
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }
                case REQ_TYPE.GET_SSL_OPTION:
                    {
                        m_Messenger.ResGetSSLOption(ResObj);
                        break;
                    }
                case REQ_TYPE.RES_MS_SSL_CFG_INSTALL:
                    {
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }
                case REQ_TYPE.FILE_MANAGE:
                    {
                        // A file-management reply is shown only when its first file is an SSL
                        // certificate; other file types and empty lists are ignored.
                        if (ResObj.m_lstData != null && ResObj.m_lstData.Count > 0)
                        {
                            FileManageCtrl fileManageCtrl = (FileManageCtrl)ResObj.m_lstData[0];
                            if (fileManageCtrl.m_lstFile != null && fileManageCtrl.m_lstFile.Count > 0)
                            {
                                FileManageCtrl.FileItem fileItem = fileManageCtrl.m_lstFile[0];
                                if (fileItem.m_nFileType == FILE_TYPE.SSL_CERTIFICATE)
                                {
                                    m_Messenger.ResSSLFileInstall(ResObj);
                                }
                            }
                        }
                        break;
                    }
                case REQ_TYPE.GET_PANORAMA_ASSIGN_INFO:
                    {
                        m_Messenger.GetPanoramaAssignInfo(ResObj);
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }
                case REQ_TYPE.INSERT_PANORAMA:
                case REQ_TYPE.UPDATE_PANORAMA:
                case REQ_TYPE.DELETE_PANORAMA:
                case REQ_TYPE.ASSIGN_PANORAMA:
                    {
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }
                case REQ_TYPE.RES_PANORAMA_CONTROL:
                    {
                        m_Messenger.OnResponse(ResObj);
                        break;
                    }
                
                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// OnResponse
        /// </summary>
        /// <param name="ResObj">RequestObj ResObj</param>
        /// <returns>ERR_CODE</returns>
        public override int OnResponse(RequestObj ResObj)
        {
            // Replies may come in on any thread. They are queued to the UI dispatcher and 0 is
            // returned at once, so a caller never sees Response's result. ScheduleBackup reports
            // through this method too.
            m_mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                Response(ResObj);
            }));

            return 0;
        }

        /// <summary>
        /// Event
        /// </summary>
        /// <param name="EvtObj">EventObj</param>
        /// <returns>ERR_CODE</returns>
        private int Event(EventObj EvtObj)
        {
            switch (EvtObj.m_nCommand)
            {
                case EVENT_TYPE.LOGIN:
                    {
                        // A LOGIN event must carry at least two items. The user and group are
                        // stored only when those two items are exactly User and UserGroup, and
                        // ShowViewer then requests the full unit download that completes the
                        // login.
                        if (((EvtObj.m_lstData[0]).GetType() == typeof(User)))
                            m_LoginUser = (User)EvtObj.m_lstData[0];
                        if (((EvtObj.m_lstData[1]).GetType() == typeof(UserGroup)))
                            m_LoginUserGroup = (UserGroup)EvtObj.m_lstData[1];

                        ShowViewer();
                        break;
                    }

                case EVENT_TYPE.FORCED_LOGOUT:
                    {
                        // Both outcomes close the main window with DB_ERR_ALREADY_IN_USING, and
                        // the work runs later on the dispatcher. A refused connection forwards the
                        // event as it is; otherwise the event's data is rewritten before the UI
                        // sees it.
                        m_mainThreadDispatcher.BeginInvoke(new Action(() =>
                        {
                            if (EvtObj.m_nResCode == RES_CODE.RIM_ERRCODE_CONNECT_REFUSED)
                            {
                                m_Messenger.EvtIsInProgressDevOption(false);
                                m_Messenger.OnForceLogoutResponse(EvtObj);
                                m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.DB_ERR_ALREADY_IN_USING);
                            }
                            else
                            {
                                // The user name comes from the first item as a Log. When it stays
                                // empty because the list is empty, the item is null or the name is
                                // empty, the code becomes FAIL_CONNECT_TO_NEW_SM. The list is then
                                // replaced by one User that carries only that name.
                                string strUserID = "";

                                if ((EvtObj.m_lstData != null) && (EvtObj.m_lstData.Count > 0))
                                {
                                    Log logObj = ((Log)EvtObj.m_lstData[0]);

                                    if (logObj != null)
                                    {
                                        strUserID = logObj.m_strUser;
                                    }
                                }

                                if ((strUserID == ""))
                                    EvtObj.m_nResCode = RES_CODE.FAIL_CONNECT_TO_NEW_SM;


                                User user = new User(Guid.Empty, Guid.Empty);
                                user.m_strUserName = strUserID;
                                EvtObj.m_lstData.Clear();
                                EvtObj.m_lstData.Add(user);

                                m_Messenger.EvtIsInProgressDevOption(false);
                                m_Messenger.OnForceLogoutResponse(EvtObj);
                                m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.DB_ERR_ALREADY_IN_USING);
                            }
                        }));
                        break;
                    }

                case EVENT_TYPE.DEVICE_IP:
                    {
                        // Scan results are passed on only when the first item is exactly a
                        // DeviceIpScan.
                        if (((EvtObj.m_lstData[0]).GetType() == typeof(DeviceIpScan)))
                            m_Messenger.DeviceAutoScan((DeviceIpScan)EvtObj.m_lstData[0]);
                        break;
                    }

                case EVENT_TYPE.ADD_IP_DEVICE:
                    {
                        // Factory-device and connect-status additions are ignored. A recorder
                        // addition is stored only when its first item is exactly a Recorder with
                        // Extension set, and then every item is treated as a BaseUnit.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.FACTORYDEVICE)
                        {
                            break;
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.RECORDER)
                        {
                            List<BaseUnit> addLst = new List<BaseUnit>();

                            if (EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0)
                            {
                                if (((EvtObj.m_lstData[0]).GetType() == typeof(Recorder)))
                                {
                                    Recorder recorder = (Recorder)EvtObj.m_lstData[0];

                                    if (recorder.Extension)
                                    {
                                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                                        {
                                            BaseUnit recInfo = (BaseUnit)EvtObj.m_lstData[i];
                                            m_Repository.AddChannel(recInfo);
                                            addLst.Add(m_Repository.GetUnit(recInfo.Uuid));
                                        }

                                        m_Messenger.AddUnitList(addLst);
                                    }
                                }
                            }
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CONNECT_STATUS)
                        {
                            break;
                        }
                        else
                        {
                            // Any other addition stores units and configs, skips other kinds, and
                            // sends the repository's own instances to the UI.
                            List<BaseObj> addUnitList = new List<BaseObj>();

                            for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                            {
                                if (EvtObj.m_lstData[i] is BaseUnit)
                                {
                                    BaseUnit unit = (BaseUnit)EvtObj.m_lstData[i];

                                    m_Repository.AddChannel(unit);

                                    addUnitList.Add(m_Repository.GetUnit(unit.Uuid));
                                }
                                else if (EvtObj.m_lstData[i] is BaseConfig)
                                {
                                    BaseConfig config = (BaseConfig)EvtObj.m_lstData[i];

                                    m_Repository.AddConfiguration(config);

                                    addUnitList.Add(m_Repository.GetConfig(config.Uuid));
                                }
                            }

                            m_Messenger.AddUnitList(addUnitList);
                        }
                        break;
                    }

                case EVENT_TYPE.DEVICE_STATUS:
                    {
                        // These three status subtypes are ignored; every other one updates the
                        // repository and the UI from the event's items.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.LAN_INTERFACE_MODE)
                        {
                            // Nothing is to do now..
                            break;
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SYSTEM_CMD)
                        {
                            break;
                        }
                        else if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.RELAY_ACTION)
                        {
                            break;
                        }

                        List<BaseObj> targetList = new List<BaseObj>();
                        List<BaseObj> deletedUnitList = new List<BaseObj>();
                        List<BaseObj> addUnitList = new List<BaseObj>();
                        bool isActive = false;
                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                        {
                            BaseObj targetObject = EvtObj.m_lstData[i];
                            targetList.Add(targetObject);

                            // The activation status is read before the repository is updated
                            // below, so it describes the state from before this event.
                            isActive = m_Repository.GetCurrentActivationStatus(targetObject.Uuid);

                            if (targetObject is Camera || targetObject.GetType() == typeof(Sensor) || targetObject.GetType() == typeof(Relay) || targetObject.GetType() == typeof(Epos))
                            {
                                // The local flag is true when the VIDEO_DEC capability bit is set;
                                // such channels are removed from the UI. A channel without the bit
                                // is re-added only when the repository reports it inactive: a
                                // Sensor without the bit that was inactive is re-added, and one
                                // that was active is left alone.
                                bool isDisconnected = ((((long)((BaseChannel)targetObject).Capability & (long)DEV_CAPABILITY.VIDEO_DEC) == (long)DEV_CAPABILITY.VIDEO_DEC) ? true : false);

                                if (isDisconnected)
                                {
                                    deletedUnitList.Add(targetObject);
                                }
                                else
                                {
                                    // 최초 로딩시에는 OK2 이벤트가 올라오지 않으므로 UI에 삭제명령을 보내줄수 없다.
                                    // 중복으로 올리면 시간차 때문에 문제가 발생하므로 올려줄 필요가 있는 경우만 올려준다.
                                    if (isDisconnected == isActive)
                                    {
                                        addUnitList.Add(targetObject);
                                    }
                                }
                            }
                        }
                        // The items are split by kind and each kind is stored through its own
                        // repository call.
                        IEnumerable<BaseObj> updateChannels = targetList.Where(u => u is BaseUnit);
                        IEnumerable<BaseObj> updateConfigs = targetList.Where(u => u is BaseConfig);
                        IEnumerable<BaseObj> updateEntities = targetList.Where(u => u is BaseEntity);

                        m_Repository.UpdateChannels(updateChannels.Cast<BaseUnit>().ToList());
                        m_Repository.UpdateConfigurations(updateConfigs.Cast<BaseConfig>().ToList());
                        m_Repository.UpdateEntities(updateEntities.Cast<BaseEntity>().ToList());

                        m_Messenger.UpdateUnitList(EvtObj.m_lstData);
                        // Only these four subtypes also reach the device-event handler; every
                        // status event is passed to OnEvent.
                        if ( (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.RECORDER) || 
                               (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.OUTPUT_STATUS) || 
                               (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SENSOR_EVENT_MODE) || 
                               (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.PTZ_POSITION) )
                        {
                            m_Messenger.UpdateDeviceEvent(EvtObj);
                        }
                        m_Messenger.OnEvent(EvtObj);

                        // Removals are sent before additions. Units to add are read again from the
                        // now updated repository, so the UI gets the stored instances.
                        if (deletedUnitList.Count > 0)
                            m_Messenger.DeleteUnitList(deletedUnitList);

                        List<BaseUnit> addUnitList2 = new List<BaseUnit>();
                        for (int i = 0; i < addUnitList.Count; i++)
                        {
                            addUnitList2.Add(m_Repository.GetUnit(((BaseUnit)addUnitList[i]).Uuid));
                        }

                        if (addUnitList2.Count > 0)
                        {
                            m_Messenger.AddUnitList(addUnitList2);
                        }
                        break;
                    }
                case EVENT_TYPE.DELETE_UNIT:
                    {
                        // A recorder delete removes items only when the first one is exactly a
                        // Recorder of type ARCHIVE_SERVER; other recorder deletes leave the cache
                        // unchanged. Every other delete removes all items.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.RECORDER)
                        {
                            if (EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0)
                            {
                                if (((EvtObj.m_lstData[0]).GetType() == typeof(Recorder)))
                                {
                                    Recorder recInfo = (Recorder)EvtObj.m_lstData[0];

                                    if (recInfo.RecorderType == RECORDER_TYPE.ARCHIVE_SERVER)
                                    {
                                        m_Repository.DeleteObjectList(EvtObj.m_lstData);
                                        m_Messenger.DeleteUnitList(EvtObj.m_lstData);
                                    }
                                }
                            }

                            break;
                        }
                        m_Repository.DeleteObjectList(EvtObj.m_lstData);
                        m_Messenger.DeleteUnitList(EvtObj.m_lstData);
                    
                        break;
                    }
                case EVENT_TYPE.CONNECT_STATUS:
                {
                        List<BaseUnit> updateLst = new List<BaseUnit>();

                        List<BaseObj> addUnitList = new List<BaseObj>();
                        List<BaseObj> deletedUnitList = new List<BaseObj>();

                        bool isActive = false;
                        
                        // Every item must be a BaseUnit, or the cast throws. A channel changes in
                        // the UI only when its VIDEO_DEC flag equals its previous activation
                        // status: flag set and active means removal, flag clear and inactive means
                        // addition, and the other two combinations change nothing.
                        for (int i = 0; i < EvtObj.m_lstData.Count; i++)
                        {
                            BaseUnit tobj = (BaseUnit)EvtObj.m_lstData[i];
                            updateLst.Add(tobj);

                            isActive = m_Repository.GetCurrentActivationStatus(tobj.Uuid);

                            if (tobj is Camera || tobj.GetType() == typeof(Sensor) || tobj.GetType() == typeof(Relay) || tobj.GetType() == typeof(Epos))
                            {
                                bool isDisconnected = ((((long)((BaseChannel)tobj).Capability & (long)DEV_CAPABILITY.VIDEO_DEC) == (long)DEV_CAPABILITY.VIDEO_DEC) ? true : false);

                                if (isDisconnected == isActive)
                                {
                                    if (isDisconnected)
                                    {
                                        deletedUnitList.Add(tobj);
                                    }
                                    else
                                    {
                                        addUnitList.Add(tobj);
                                    }
                                }
                            }
                        }

                        // A CONNECT_STATUS subtype also updates the stored status objects before
                        // the channels; any other subtype updates only the channels.
                        if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CONNECT_STATUS)
                        {
                            m_Repository.UpdateStatusObjects(updateLst);
                            m_Repository.UpdateChannels(updateLst);
                        }
                        else
                        {
                            m_Repository.UpdateChannels(updateLst);
                        }
                        
                        m_Messenger.UpdateUnitList(updateLst);
                        m_Messenger.OnEvent(EvtObj);

                        m_Messenger.UpdateDeviceConnect(EvtObj);
                        
                        if (deletedUnitList.Count > 0)
                            m_Messenger.DeleteUnitList(deletedUnitList);

                        List<BaseUnit> addUnitList2 = new List<BaseUnit>();
                        for (int i = 0; i < addUnitList.Count; i++)
                        {
                            addUnitList2.Add(m_Repository.GetUnit(((BaseUnit)addUnitList[i]).Uuid));
                        }

                        // Units re-read from the repository can be null; they are skipped, and
                        // only channel types without the VIDEO_DEC bit are added to the UI.
                        if (addUnitList2.Count > 0)
                        {
                            List<BaseUnit> addCamerUnitList = addUnitList2.FindAll(delegate(BaseUnit u)
                            {
                                if (u == null)
                                {
                                    return false;
                                }
                                else
                                {
                                    if (u is Camera || u.GetType() == typeof(Sensor) || u.GetType() == typeof(Relay) || u.GetType() == typeof(Epos))
                                    {
                                        if (!(((long)((BaseChannel)u).Capability & (long)DEV_CAPABILITY.VIDEO_DEC) == (long)DEV_CAPABILITY.VIDEO_DEC))
                                            return true;
                                    }
                                    return false;
                                }
                            });

                            if (addCamerUnitList.Count > 0)
                            {
                                m_Messenger.AddUnitList(addCamerUnitList);
                            }
                        }

                        // A connection change may bring a media server online, so connected ones
                        // among the items are asked for their object info.
                        ReqMediaServerInfoList(EvtObj.m_lstData);
                        break;
                    }
                case EVENT_TYPE.MODE:
                {
                    List<BaseUnit> updateLst = new List<BaseUnit>();
                    // Every item is cast to BaseUnit. A CONNECT_STATUS subtype updates only the
                    // status objects and not the channels.
                    foreach (BaseUnit tobj in EvtObj.m_lstData)
                        updateLst.Add(tobj);

                    if (EvtObj.m_nSubCommand == SUB_EVENT_TYPE.CONNECT_STATUS)
                    {
                        m_Repository.UpdateStatusObjects(updateLst);
                    }
                    else
                    {
                        m_Repository.UpdateChannels(updateLst);
                    }

                    m_Messenger.UpdateUnitList(updateLst);
                    m_Messenger.OnEvent(EvtObj);
                    break;
                }
                case EVENT_TYPE.DEVICE_IP_INSTALL:
                    {
                        m_Messenger.EvtDeviceIPInstall(EvtObj);
                        break;
                    }
                case EVENT_TYPE.AUTOEVENTEXCUTE_NOTIFY:
                    {
                        m_Messenger.OnPTZControlEvent(EvtObj);
                        break;
                    }

                case EVENT_TYPE.SYSTEM_MSG:
                    {
                        // If this client started an upgrade, the UI logs out with
                        // SW_UPGRADE_LOGOUT, otherwise with HTTP_NOT_FOUND. The main window closes
                        // with HTTP_NOT_FOUND in both cases, on a later dispatcher pass.
                        if ( EvtObj.m_nSubCommand == SUB_EVENT_TYPE.SW_UPGRADE)
                        {
                            m_mainThreadDispatcher.BeginInvoke(new Action(() =>
                            {
                                if(isSWUpgragde())
                                {
                                    m_Messenger.OnLogoutResponse(RES_CODE.SW_UPGRADE_LOGOUT);
                                }
                                else
                                {
                                    m_Messenger.OnLogoutResponse(RES_CODE.RIM_ERRCODE_HTTP_NOT_FOUND);
                                }
                                m_Messenger.OnMainWindowCloseByLogoutResponse(RES_CODE.RIM_ERRCODE_HTTP_NOT_FOUND);
                            }));
                        }
                        
                        break;
                    }
                case EVENT_TYPE.VIDEO_PROFILE:
                    {
                        m_Messenger.OnEventVideoList((VideoProfile)EvtObj.m_lstData[0]);
                        break;
                    }
                case EVENT_TYPE.MS_CONFIG:
                    {
                        // Pushed media-server changes go to Event_MediaServer, and its result is
                        // returned.
                        return Event_MediaServer(EvtObj);
                    }
                case EVENT_TYPE.LOADING_COMPLETE:
                    {
                        m_Messenger.DoLoading(false);
                        break;
                    }
                case EVENT_TYPE.DDNS_TEST:
                    {
                        m_Messenger.EvtDDNSTest((DdnsTest)EvtObj.m_lstData[0]);
                        break;
                    }
                case EVENT_TYPE.NOTIFY_MESSAGE:
                    {
                        m_Messenger.OnEvent(EvtObj);
                        break;
                    }
                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// OnEvent
        /// </summary>
        /// <param name="EvtObj">EvtObj</param>
        /// <returns>ERR_CODE</returns>
        public override int OnEvent(EventObj EvtObj)
        {
            // Same pattern as OnResponse: Event runs later on the dispatcher, and callers always
            // get 0.
            m_mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                Event(EvtObj);
            }));

            return 0;
        }

        private bool isSWUpgragde()
        {
            return m_bSWUpgading;
        }


        /// <summary>
        /// 원격에서 뷰어 실행
        /// </summary>
        public int ShowViewer()
        {
            // Sends the DOWNLOAD request straight through RequestEx, because Request would answer
            // DOWNLOAD with 0 and send nothing; the reply rebuilds the repository and reports the
            // login result.
            RequestObj reqObj = new RequestObj();
            reqObj.m_nCommand = REQ_TYPE.GET_UNIT_LIST;
            reqObj.m_nSubCommand = SUB_REQ_TYPE.DOWNLOAD;

            RequestEx(ref reqObj, MAN_TYPE.UI);

            return 0;
        }

        /// <summary>
        /// IsDuplicateUserID
        /// </summary>
        /// <param name="strUserID">String User ID</param>
        /// <returns>Duplicate ID 존재여부</returns>        
        public bool IsDuplicateUserID(string strUserID)
        {
            // This and the getters below only read the repository cache and send nothing, so they
            // return whatever Response and Event have stored so far.
            return m_Repository.IsDuplicateUserID(strUserID);
        }

        /// <summary>
        /// GetUnitWithUID
        /// </summary>        
        /// <returns>BaseUnit</returns>     
        public BaseUnit GetUnitWithUID(Guid nUID)
        {
            return m_Repository.GetUnitWithUID(nUID);
        }

        public BaseConfig GetConfigWithUID(Guid uuid)
        {
            return m_Repository.GetConfigWithUID(uuid);
        }

        public BaseEntity GetEntityWithGuid(Guid nUID)
        {
            return m_Repository.GetEntityWithGuid(nUID);
        }

        /// <summary>
        /// 기존 스케줄 아이디 얻기
        /// </summary>
        public Guid GetAlwaysScheduleUID()
        {
            return m_Repository.GetAlwaysScheduleUID();
        }

        /// <summary>
        /// NewObj 이름 얻기 (UserGroup, Entity)
        /// </summary>        
        /// <returns>String 이름</returns>     
        public string GetNewName(BaseObj NewObj)
        {
            return m_Repository.GetNewName(NewObj);
        }

        /// <summary>
        /// NewObj 이름 얻기 (Sequence, TS)
        /// </summary>        
        /// <returns>String 이름</returns>     
        public string GetChildNewName(BaseUnit parentObj, BaseUnit childObj)
        {
            return m_Repository.GetChildNewName(parentObj, childObj);
        }

        /// <summary>
        /// 등록된 MG 개수 얻기
        /// </summary>        
        /// <returns>int MediaGateway 개수</returns>     
        public int GetMGCnt()
        {
            return m_Repository.GetMGCnt();
        }

        /// <summary>
        /// Unit 하위 unit 리스트 얻기 
        /// </summary>
        /// <returns>List<BaseUnit></returns>
        public List<BaseUnit> GetUnitWithSubUnits(Guid guid)
        {
            return m_Repository.GetUnitWithSubUnits(guid);
        }

        public BaseConfig GetSystemInfo()
        {
            return m_Repository.GetSystemInfo();
        }

        /// <summary>
        /// On Event AllScan Data
        /// </summary>
        public void OnAutoScanEvent(UInt32 nType, Object[] items)
        {
            m_Messenger.OnAutoScanEvent(items);            
        }

        /// <summary>
        /// GetLoginUser
        /// </summary>
        /// <returns>User</returns>
        public User GetLoginUser()
        {
            // Null until a LOGIN event has been handled; the login group getter below behaves the
            // same way.
            return m_LoginUser;
        }

        /// <summary>
        /// GetLoginUserGroup
        /// </summary>
        /// <returns>UserGroup</returns>
        public UserGroup GetLoginUserGroup()
        {
            return m_LoginUserGroup;
        }

        // 지원장비 구분
        public bool GetSupportVendor(string vendor)
        {
            // The vendor is supported when a subkey with exactly that name exists under a fixed
            // key in HKEY_LOCAL_MACHINE, opened read-only. A missing key gives false. The ==
            // comparison is case-sensitive, so "Abc" does not match a subkey named "abc".
            const string keyName = "SOFTWARE\\Quavilor\\Velnelor\\TSM-2100\\XNS\\Vendor";
            Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName, false);

            if (subKey == null)
                return false;

            string[] subKeys = subKey.GetSubKeyNames();

            foreach (string key in subKeys)
            {
                if (key == vendor)
                    return true;
            }
            return false;
        }

        private void SetLoginInfo(Message message)
        {
            // A payload that is not a LogInInfo becomes null through as, and that null is passed
            // to the repository.
            LogInInfo info = message.Payload as LogInInfo;

            m_Repository.SaveLoginInfo(info);
        }

        public LogInInfo GetLoginInfo()
        {
            return m_Repository.GetLoginInfo();
        }

        public List<ObjectList> GetMSObjectList(Guid msUID)
        {
            return m_Repository.GetMediaSeverInfo(msUID);
        }

        /// <summary>
        /// For each unit in the list that is a connected media server, one REQ_GET with
        /// MS_OBJECT_INFO is sent through the list overload of RequestCall. The MS_OBJECT_INFO
        /// branch of Response_MediaServer stores the reply in the repository.
        /// </summary>
        private void ReqMediaServerInfoList(List<BaseObj> lstData)
        {
            foreach (BaseObj baseObj in lstData)
            {
                if (baseObj is BaseUnit && IsConnectedMediaServer(((BaseUnit)baseObj).Uuid))
                {
                    MediaServerConfig ObjMsConfig = new MediaServerConfig();
                    // The cast to Recorder always succeeds here, because IsConnectedMediaServer
                    // returns true only for a unit whose exact type is Recorder.
                    ObjMsConfig.Uuid = ((Recorder)baseObj).Uuid;
                    ObjMsConfig.m_nMsCommand = (UInt32)MsReqType.REQ_GET;
                    ObjMsConfig.m_nMsSubCommand = (UInt32)MsSubReqType.MS_OBJECT_INFO;
                    this.RequestCall(REQ_TYPE.RES_MS_CONFIG, (SUB_REQ_TYPE)MsSubReqType.GET_MS_OBJECT_INFO, new List<BaseObj>() { ObjMsConfig });
                }
            }            
        }

        /// <summary>
        /// True only when the repository holds a unit of exact type Recorder whose RecorderType is
        /// MEDIA_SEVER and whose status is CONNECTED; an unknown guid gives false.
        /// </summary>
        public bool IsConnectedMediaServer(Guid guid)
        {
            BaseUnit unit = GetUnitWithUID(guid);
            
            if (unit == null )
                return false;

            if (unit.GetType() == typeof(Recorder))
            {
                if (((Recorder)unit).RecorderType == RECORDER_TYPE.MEDIA_SEVER)
                {
                    if (unit.Status == ENTITY_STATUS.CONNECTED)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsParentMediaServer(Guid guid)
        {
            // Same type test as IsConnectedMediaServer but without the status check, so a
            // disconnected media server also counts.
            BaseUnit unit = GetUnitWithUID(guid);

            if (unit != null && unit.GetType() == typeof(Recorder))
                return (((Recorder)unit).RecorderType == RECORDER_TYPE.MEDIA_SEVER);
            else
                return false;
        }

        // MS인 트리 노드에 대한 설정 및 삭제 제한
        public bool IsParentRecordingServerConfigurable(Guid guid)
        {
            // Unknown guids and units that are not Recorders give true. A Recorder gives true only
            // when it is a media server with Configurable set, so a Recorder of another type gives
            // false.
            BaseUnit unit = GetUnitWithUID(guid);

            if (unit != null && unit.GetType() == typeof(Recorder))
                return (((Recorder)unit).RecorderType == RECORDER_TYPE.MEDIA_SEVER && ((Recorder)unit).Configurable);
            else
                return true;
        }

        public bool IsDuplicatedDevice(Recorder device)
        {
            return m_Repository.IsDuplicatedDevice(device);
        }

        public bool IsDuplicatedCamera(Camera camera)
        {
            return m_Repository.IsDuplicatedCamera(camera);
        }

        public BaseUnit GetPanoramaDevice()
        {
            return m_Repository.GetPanoramaDevice();
        }

        #region MediaServer Event / Response

        private int Event_MediaServer(EventObj EvtObj)
        {
            // Only REQ_SET pushes are handled, and the first item must be a MediaServerConfig.
            // Each XML payload is stamped with the server's Uuid as DbGuid, so later handlers can
            // tell which server it belongs to.
            if (EvtObj.m_lstData != null && EvtObj.m_lstData.Count > 0)
            {
                MediaServerConfig msConfig = (MediaServerConfig)EvtObj.m_lstData[0];

                if (msConfig.m_nMsCommand == (UInt32)MsReqType.REQ_SET)
                {
                    if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_CAM_CONFIG)
                    {
                        ObjectList msInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msInfo.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_CAM_CONFIG, msInfo);
                        m_Messenger.EventOfMsCamInfo(msInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_DISK_INFO)
                    {
                        ObjectList msInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msInfo.DbGuid = msConfig.Uuid.ToString();

                        // The pushed disks are copied into a DiskInfoList whose parent guid is the
                        // server; a null disk array gives an empty list. For example, three pushed
                        // disks give an array of length three, filled in order.
                        DiskInfoList diskList = new DiskInfoList();
                        diskList.DbParentGuid = msConfig.Uuid.ToString();
                        diskList.DiskInfo = new DiskInfo[msInfo.DiskInfo == null ? 0 : msInfo.DiskInfo.Count()];
                        
                        for(int i=0; i < diskList.DiskInfo.Count(); i++)
                        {
                            diskList.DiskInfo[i] = msInfo.DiskInfo[i];
                        }

                        m_Repository.UpdateMsDiskListInfo(msConfig.Uuid, diskList);

                        m_Messenger.EventOfRsDiskInfo(msInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_RECORD_INFO)
                    {
                        RecordInfo recInfo = XmlLib.XMLSerializeManager.DeserializeObject<RecordInfo>(msConfig.m_strXmlData);

                        m_Repository.UpdateRecordInfo(msConfig.Uuid, recInfo);

                        m_Messenger.EventMediaServerRecordInfo(recInfo);
                    }
                }
            }

            return 0;
        }

        private int Response_MediaServer(RequestObj ResObj)
        {
            // A failed reply, meaning any code other than SUCCESS or GUID_NOT_FOUND_MS_CAM, stops
            // here with FM_ERR_FAIL_TO_FILE_TRANSFER unless its subcommand is one of the eight
            // listed; those eight are processed further so the UI can show the failure.
            if (ResObj.m_nResCode != RES_CODE.SUCCESS && ResObj.m_nResCode != RES_CODE.GUID_NOT_FOUND_MS_CAM)
            {
                if ((Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.SET_ON_OFF_RECORD
                && (Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.SET_REC_PROFILE_CONFIG
                && (Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.SET_MS_CAM_CONFIG
                && (Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.SW_UPGRADE
                && (Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.GET_VIDEO_EVENT_LIST
                && (Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.GET_TIMELINE_RECORD_TIME
                && (Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.GET_NORMALIZE_FACE_LIMIT
                && (Int32)ResObj.m_nSubCommand != (Int32)MsSubReqType.GET_ANALYTIC_CONFIG)
                {
                    return (int)RES_CODE.FM_ERR_FAIL_TO_FILE_TRANSFER;
                }
            }

            if (ResObj.m_lstData != null && ResObj.m_lstData.Count > 0)
            {
                // The first item must be a MediaServerConfig. The handling is chosen first by its
                // command (get, add, set, delete or action) and then by its subcommand; XML
                // payloads get the server's Uuid as DbGuid.
                MediaServerConfig msConfig = (MediaServerConfig)ResObj.m_lstData[0];

                if (msConfig.m_nMsCommand == (UInt32)MsReqType.REQ_GET)
                {
                    // Object info is the reply to ReqMediaServerInfoList; it is only stored, and
                    // the UI later reads it through GetMSObjectList or the GET_MS_INFO requests.
                    if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_OBJECT_INFO)
                    {
                        ObjectList msInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msInfo.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.AddMsObject(msConfig.Uuid, msInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_DISK_DEVICE_INFO)
                    {
                        DiskInfoList diskInfo = XmlLib.XMLSerializeManager.DeserializeObject<DiskInfoList>(msConfig.m_strXmlData);
                        m_Repository.UpdateMsDiskListInfo(msConfig.Uuid, diskInfo);
                        m_Messenger.GetMediaServerDiskInfo(diskInfo);
                        
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_RECORD_INFO)
                    {
                        RecordInfo recInfo = XmlLib.XMLSerializeManager.DeserializeObject<RecordInfo>(msConfig.m_strXmlData);
                        m_Messenger.GetMediaServerRecordInfo(recInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_CAM_CONFIG)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_CAM_CONFIG, msObjList);
                        m_Messenger.GetMediaServerCameraList(msObjList);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_CAM_CONFIG_FOR_ALL)
                    {
                        ObjectList msInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msInfo.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_CAM_CONFIG_FOR_ALL, msInfo);
                        m_Messenger.GetMediaServerCameraList(msInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_SYSTEM_SETTING_INFOMATION)
                    {
                        SystemSettingInfo sysSettingInfo = XmlLib.XMLSerializeManager.DeserializeObject<SystemSettingInfo>(msConfig.m_strXmlData);
                        m_Messenger.GetMSSystemSetting(sysSettingInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_REC_PROFILE_CONFIG)
                    {
                        ObjectList recProfileInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        recProfileInfo.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_REC_PROFILE_CONFIG, recProfileInfo);
                        m_Messenger.GetMSRecProfile(recProfileInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_SSL_OPTION_CONFIG)
                    {
                        ObjectList mssslcfgInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        mssslcfgInfo.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateRecordingServerSSLOption(msConfig.Uuid, mssslcfgInfo);
                        m_Messenger.UpdateRecordingServerSSLoption(mssslcfgInfo);
                    }
                    // MSS Data(CAMERA_ARCHIVING_SCHEDULE_INFO)
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE)
                    {
                        // Archiving schedules are never cached; in every command branch they go
                        // only to the UI.
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Messenger.GetArchivingSchedule(msObjList);
                    }
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.REQ_ADD)
                {
                    if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_CAM_CONFIG)
                    {
                        ObjectList msInfo = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msInfo.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.AddMsCamera(msConfig.Uuid, msInfo);
                    }
                    // MSS Data(CAMERA_ARCHIVING_SCHEDULE_INFO)
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Messenger.AddArchivingSchedule(msObjList);
                    }

                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.REQ_SET)
                {
                    // This is the reply to a SET_DISK_INFO update. Each disk is stored and shown
                    // one by one, while the record infos are only shown.
                    if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.AFFECTED_BOTH)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        if (msObjList.DiskInfo != null)
                        {
                            for (int i = 0; i < msObjList.DiskInfo.Length; i++)
                            {
                                m_Repository.UpdateMsDiskInfo(msConfig.Uuid, msObjList.DiskInfo[i]);
                                m_Messenger.OnUpdateRSDiskInfo(msObjList.DiskInfo[i]);
                            }
                        }
                        if (msObjList.RecordInfo != null)
                        {
                            for (int i = 0; i < msObjList.RecordInfo.Length; i++)
                            {
                                m_Messenger.GetMediaServerRecordInfo(msObjList.RecordInfo[i]);
                            }
                        }
                    }                    
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_DISK_DEVICE_INFO)
                    {
                        DiskInfo diskInfo = XmlLib.XMLSerializeManager.DeserializeObject<DiskInfo>(msConfig.m_strXmlData);
                        m_Repository.UpdateMsDiskInfo(msConfig.Uuid, diskInfo);
                        m_Messenger.OnUpdateRSDiskInfo(diskInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_RECORD_INFO)
                    {
                        RecordInfo recInfo = XmlLib.XMLSerializeManager.DeserializeObject<RecordInfo>(msConfig.m_strXmlData);
                        m_Messenger.GetMediaServerRecordInfo(recInfo);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_CAM_CONFIG)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_CAM_CONFIG, msObjList);
                        m_Messenger.GetMediaServerCameraList(msObjList);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_CAM_CONFIG_FOR_ALL)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_CAM_CONFIG_FOR_ALL, msObjList);
                        m_Messenger.GetMediaServerCameraList(msObjList);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_TIMELINE_RECORD_TIME)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        // Timeline times are stored only on SUCCESS or GUID_NOT_FOUND_MS_CAM, but
                        // the UI always gets the list together with the code.
                        if (ResObj.m_nResCode == RES_CODE.SUCCESS || ResObj.m_nResCode == RES_CODE.GUID_NOT_FOUND_MS_CAM)
                            m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_TIMELINE_RECORD_TIME, msObjList);
                        m_Messenger.OnUpdateMSCameraInfo(msObjList, ResObj.m_nResCode);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_BEFORE_USER_COMMENT)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        // Comments are always stored; the extra plain-code response goes to the UI
                        // only on SUCCESS or GUID_NOT_FOUND_MS_CAM.
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_BEFORE_USER_COMMENT, msObjList);
                        m_Messenger.OnUpdateMSCameraInfo(msObjList, ResObj.m_nResCode);
                        if (ResObj.m_nResCode == RES_CODE.GUID_NOT_FOUND_MS_CAM || ResObj.m_nResCode == RES_CODE.SUCCESS)
                            m_Messenger.OnResponse(ResObj.m_nResCode);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_PRE_POST_RECORD_TIME_CONFIG)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_PRE_POST_RECORD_TIME_CONFIG, msObjList);
                        m_Messenger.OnUpdateMSCameraInfo(msObjList, ResObj.m_nResCode);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_VIDEO_EVENT_LIST)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        // The video event list is stored only on SUCCESS; with
                        // GUID_NOT_FOUND_MS_CAM it is shown but not stored.
                        if (ResObj.m_nResCode == RES_CODE.SUCCESS)
                        {
                            m_Repository.UpdateMsObj(msConfig.Uuid, (UInt32)MsSubReqType.MS_VIDEO_EVENT_LIST, msObjList);
                        }
                        m_Messenger.OnUpdateMSCameraInfo(msObjList, ResObj.m_nResCode);
                    }
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_SSL_OPTION_CONFIG)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Repository.UpdateRecordingServerSSLOption(msConfig.Uuid, msObjList);
                        m_Messenger.UpdateRecordingServerSSLoption(msObjList);
                    }
                    // MSS Data(CAMERA_ARCHIVING_SCHEDULE_INFO)
                    else if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Messenger.UpdateArchivingSchedule(msObjList);
                    }
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.REQ_DELETE)
                {
                    // MSS Data(CAMERA_ARCHIVING_SCHEDULE_INFO)
                    if (msConfig.m_nMsSubCommand == (UInt32)MsSubReqType.MS_ARCHIVING_SCHEDULE)
                    {
                        ObjectList msObjList = XmlLib.XMLSerializeManager.DeserializeObject<ObjectList>(msConfig.m_strXmlData);
                        msObjList.DbGuid = msConfig.Uuid.ToString();
                        m_Messenger.DeleteArchivingSchedule(msObjList);
                    }
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.ACTION_CFG_INIT)
                {
                    // Action replies go straight to the UI: a restore reply goes to the export
                    // handler, and an import-restore reply goes to the import handler.
                    m_Messenger.ResConfigMSInit(ResObj);
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.ACTION_CFG_EXPORT)
                {
                    m_Messenger.ResConfigMSExport(ResObj);
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.ACTION_CFG_IMPORT)
                {
                    m_Messenger.ResConfigMSImport(ResObj);
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.ACTION_CFG_RESTORE)
                {
                    m_Messenger.ResConfigMSExport(ResObj);
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.ACTION_CFG_IMPORT_RESTORE)                
                {
                    m_Messenger.ResConfigMSImport(ResObj);
                }
                else if (msConfig.m_nMsCommand == (UInt32)MsReqType.ACTION_CFG_SW_UPGRADE)
                {

                    // The media-server upgrade reply follows the same rule as the device install:
                    // any code other than FAIL_SW_UPGRADE clears the upgrade flag.
                    if (ResObj.m_nResCode != RES_CODE.FAIL_SW_UPGRADE)
                    {
                        m_bSWUpgading = false;
                    }
                    m_Messenger.ResConfigMSSWUpgrade(ResObj);
                }
            }

            return 0;
        }
        #endregion
    }
}
