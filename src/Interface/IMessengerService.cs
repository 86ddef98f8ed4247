/*
 * Declares the callbacks through which the configuration tool passes requests, responses and
 * events, plus the Messenger instance that carries them. Payloads are mostly BaseObj sequences,
 * RequestObj responses, EventObj events, RES_CODE results, selected UnitModel nodes and various
 * settings objects. Many members come in Req/Res pairs named for the same operation, so an
 * implementer must handle both the outgoing request and the reply. The interface sets no order of
 * calls.
 */
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.Control.Command;
using CommonLib.Package;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using XTile;

namespace ConfigurationManager.Interface
{
    public interface IMessengerService
    {
        /// <summary>
        /// Typed as the Infrastructure Messenger, so callers get that concrete class rather than an
        /// abstraction.
        /// </summary>
        ConfigurationManager.Infrastructure.Messenger Messenger { get; }

        /// <summary>
        /// List callbacks take any IEnumerable of BaseObj, so an empty sequence is a valid argument
        /// here.
        /// </summary>
        void GetUnitList(IEnumerable<BaseObj> unitList);
        void GetEntityList(IEnumerable<BaseObj> entityList);

        /// <summary>
        /// These reuse the parameter name unitList while carrying event email and media gateway
        /// items of the same BaseObj type.
        /// </summary>
        void GetEventEmail(IEnumerable<BaseObj> unitList);
        void GetMediaGatewayList(IEnumerable<BaseObj> unitList);

        /// <summary>
        /// The only member typed on the BaseCommand base class rather than on a concrete payload.
        /// </summary>
        void DeviceAutoScan(BaseCommand deviceIpScan);

        /// <summary>
        /// Takes an untyped object array, as OnAutoScanEvent does; the signature fixes neither
        /// element types nor count.
        /// </summary>
        void LogInRespone(object[] items);

        //for DevMan
        void AddUnitList(IEnumerable<BaseObj> unitList);
        /// <summary>
        /// Add, delete and update each take the same BaseObj sequence type as GetUnitList.
        /// </summary>
        void DeleteUnitList(IEnumerable<BaseObj> unitList);
        //for DevMan
        void ChangeConfigView(string[] oldAndNewMenu);

        void UpdateUnitList(IEnumerable<BaseObj> unitList);

        void TestEventEmail(RequestObj ResObj);

        /// <summary>
        /// Site-tree selection comes as before and after notifications, each carrying the UnitModel
        /// involved.
        /// </summary>
        void BeforeSelectedUnitFromAssignSiteTree(UnitModel selectedUnit);
        void AfterSelectedUnitFromAssignSiteTree(UnitModel selectedUnit);
        void AfterSelectedUnitsFromAssignSiteTree(UnitModel selectedUnit);
        void AfterSelectedUnitFromAssignUserGroupTree(UnitModel selectedUnit);

        /// <summary>
        /// OnGetLogInInfo and SetLoginInfo take the same LogInInfo type.
        /// </summary>
        void OnGetLogInInfo(LogInInfo logInInfo);

        /// <summary>
        /// Members named Res take the full RequestObj, the same type OnResponse accepts.
        /// </summary>
        void ResCameraPresetList(RequestObj ResObj);

        void ResConfigImport(RequestObj ResObj);
        void ResConfigExport(RequestObj ResObj);
        void ResDevUpdate(RequestObj ResObj);
        void GetPresetGroup(PresetGroupCtrl presetGroupCtrl);

        /// <summary>
        /// Backup schedules use the same get, add, update and delete set as units, each over a
        /// BaseObj sequence.
        /// </summary>
        void GetBackupScheduleList(IEnumerable<BaseObj> unitList);
        void AddBackupScheduleList(IEnumerable<BaseObj> unitList);
        void UpdateBackupScheduleList(IEnumerable<BaseObj> unitList);
        void DeleteBackupScheduleList(IEnumerable<BaseObj> unitList);

        //for loadindicator
        void OnResponse(RequestObj ResObj);
        /// <summary>
        /// OnResponse has two overloads: one takes the whole RequestObj, the other only a RES_CODE
        /// for callers that have just a result code.
        /// </summary>
        void OnResponse(RES_CODE responseCode);
        void OnEvent(EventObj EvtObj);
        //for changePW
        void OnPasswordChangeResponse(RES_CODE responseCode);
        //for logout
        void OnLogoutResponse(RES_CODE responseCode);
        /// <summary>
        /// A forced logout arrives as an EventObj, while ordinary logout and password change carry
        /// only a RES_CODE.
        /// </summary>
        void OnForceLogoutResponse(EventObj EvtObj);
        //for mainwindowclose by logoutman
        void OnMainWindowCloseByLogoutResponse(RES_CODE responseCode);

        void SelectedUnitChanged(UnitModel selectedUnit);
        /// <summary>
        /// FindObject takes a List of UnitModel, unlike the neighbouring members, which take a
        /// single UnitModel.
        /// </summary>
        void FindObject(List<UnitModel> selectedUnit);
        void SelectedExUnitChanged(UnitModel selectedUnit);
        void OnAutoScanEvent(object[] items);

        void GetBackupStatus(IEnumerable<BaseObj> unitList);
        //instantPlayer, instantdownload
        void ResGetBrodcastFilePath(EventActionTable eventActionTable);

        /// <summary>
        /// Backup tree selection passes a BackupModel instead of a UnitModel.
        /// </summary>
        void AfterSelectedUnitFromAssignBackupTree(BackupModel selectedUnit);


        /// <summary>
        /// Five resolution dialog members share one Object parameter named SelectedColumn.
        /// </summary>
        void PopCameraResolutionDlg(Object SelectedColumn);
        void PopCameraResolutionOneDlgCamera(Object SelectedColumn);
        void PopCameraResolutionOneDlgHigh(Object SelectedColumn);
        void PopCameraResolutionOneDlgLow(Object SelectedColumn);
        void PopCameraResolutionOneDlgRec(Object SelectedColumn);

        void LayoutFullScreen(bool isFullScreen);
        void EvtIsInProgressDevOption(bool isInProgress);

        /// <summary>
        /// PtzCtrl serves both the PTZ control request and GetAbsPosition.
        /// </summary>
        void ReqIMVPtzControl(PtzCtrl ctrl);
        void GetBackupOption(SBOption sbOption);
        void GetAbsPosition(PtzCtrl ptzCtrl);
        void AfterSelectedDevice(UnitModel selectedUnit);
        void ReqGetMGDDNSIPAddr(string addr);
        void ResGetMGDDNSIPAddr(string addr);

        #region IP Address 초기화(입력중인 경우만)
        /// <summary>
        /// Each Req/Res pair in this region carries the address as a string in both directions.
        /// </summary>
        void ReqGetIPAddrForRegister(string addr);
        void ResGetIPAddrForRegister(string addr);

        void ReqGetIPAddrForModify(string addr);
        void ResGetIPAddrForModify(string addr);

        void ReqGetIPAddrForExRegister(string addr);
        void ResGetIPAddrForExRegister(string addr);

        void ReqGetIPAddrForExModify(string addr);
        void ResGetIPAddrForExModify(string addr);

        void ReqInitPAddrForRefresh(string addr);
        #endregion

        #region Init IP Address
        /// <summary>
        /// The MSCamera modify pair uses the same string Req/Res shape as the region above.
        /// </summary>
        void ReqGetIPAddrForMSCameraModify(string addr);
        void ResGetIPAddrForMSCameraModify(string addr);
        #endregion

        void CheckedInstantViewer(bool isChecked);
        void CheckedInstantPlayer(bool isChecked);

        /// <summary>
        /// Pairs a LOG_TYPE with its check state.
        /// </summary>
        void UpdateEventsSequenceList(LOG_TYPE logType, bool isChecked);
        void UpdateCheckedOutputTree(string str);

        void DeleteEventSequenceList(string delete);

        void CloseEditEventAction(bool clicked);

        void CheckedRecordingStart(bool isChecked);
        void CheckedRecordingStop(bool isChecked);

        void RdoDeviceChecked(UnitModel device);
        void DeviceCheckedChanged(UnitModel device);
        void EvtDeviceIPInstall(EventObj EvtObj);
        /// <summary>
        /// SetIPInstallInfo and ReqGetIPInstallInfo take a DeviceIpScan, but the response carries a
        /// DeviceIpInstall.
        /// </summary>
        void SetIPInstallInfo(DeviceIpScan info);
        void ReqGetIPInstallInfo(DeviceIpScan info);
        void ResGetIPInstallInfo(DeviceIpInstall info);

        void ChangeLanguage(LANGUAGE_TYPE language);

        /// <summary>
        /// A device update returns its response as a RequestObj, while update and connect
        /// notifications arrive as EventObj.
        /// </summary>
        void UpdateDeviceResponse(RequestObj ResObj);
        void UpdateDeviceEvent(EventObj EvtObj);
        void UpdateDeviceConnect(EventObj EvtObj);

        void UseDevicesName(bool isUse);
        void ResDDNSTest(DdnsTest ddnsTest);

        /// <summary>
        /// The requested video list and video list events both carry a VideoProfile.
        /// </summary>
        void OnGetVideoList(VideoProfile videoList);
        void OnEventVideoList(VideoProfile videoList);

        #region MediaServer / RepositoryServer
        void GetMediaServerDiskInfo(DiskInfoList diskInfos);
        void GetMediaServerRecordInfo(RecordInfo recInfo);
        void GetMediaServerCameraList(ObjectList objContainer);
        /// <summary>
        /// The only member that pairs a payload with a RES_CODE.
        /// </summary>
        void OnUpdateMSCameraInfo(ObjectList objContainer, RES_CODE resCode);
        void OnPTZControlEvent(EventObj EvtObj);

        void ResConfigMSExport(RequestObj ResObj);
        void ResConfigMSImport(RequestObj ResObj);
        void ResConfigMSInit(RequestObj ResObj);
        void ResConfigMSSWUpgrade(RequestObj ResObj);

        void GetMSSystemSetting(SystemSettingInfo sysInfo);
        void GetMSVendor(ObjectList objList);
        void GetMSRecProfile(ObjectList objList);

        /// <summary>
        /// The event list is sent and returned as a List of EventInfoModel, but requested with a
        /// string.
        /// </summary>
        void SetEventList(List<EventInfoModel> evtList);
        void ReqGetEventList(string lst);
        void ResGetEventList(List<EventInfoModel> evtList);

        void OnResEventTable(EventTable evtTable);

        /// <summary>
        /// Takes a List of ObjectList, one container per entry.
        /// </summary>
        void GetMediaServerInfoFromRepository(List<ObjectList> objLists);
        void EventOfRsDiskInfo(ObjectList diskInfos);
        void EventOfMsCamInfo(ObjectList objContainer);
        void EventMediaServerRecordInfo(RecordInfo recInfo);

        #endregion

        void DoLoading(bool isLoading);
        #region Repository Server
        void OnUpdateRSDiskInfo(DiskInfo diskInfo);
        #endregion





        void GetGISServerInfo(GISServerInfo serverInfo);

        #region Changing MediaGateway
        /// <summary>
        /// Changing the media gateway uses a bool request and response pair.
        /// </summary>
        void ReqCheckPopChangeMediaGateway(bool isChangeMG);
        void ResCheckPopChangeMediaGateway(bool isChangeMG);

        // ChangeMediagatewayManage Request
        void RequestChangeMediaGateway(ChangeMediagatewayInfo mgInfo);
        #endregion

        /// <summary>
        /// Mask mode and the settings request take an int type; the response returns a List of
        /// Figure.
        /// </summary>
        void SetXScreenMaskMode(int type);
        void ReqXScreenMaskSettings(int type);
        void ResXScreenMaskSettings(List<Figure> lstFigure);
        void ResGetTileStatus(TileStatus tileStatus);

        void SetLoginInfo(LogInInfo info);

        #region 확인중 요청사항 (IMPORT 인데, COMMAND 로 응답 하는 등 ..)
        void ResChangeMGInfo(RequestObj ResObj);
        #endregion

        void ResImageSettings(RequestObj ResObj);
        void ResGetSSLOption(RequestObj ResObj);
        void ResSSLFileInstall(RequestObj ResObj);

        void GetPanoramaAssignInfo(RequestObj ResObj);
        void SetLicenseTree(List<License> licenseList);

        /// <summary>
        /// The only member keyed by a Guid, here a camera UID.
        /// </summary>
        void ReqMediaOpen(Guid camUID);
        void ReqCancelPano(bool isCancelled);
        void CreatePanoramaImage(bool createOrClose);
        void MoveGoogleMapControl(bool isVisible);
        /// <summary>
        /// Passes the WPF WindowState through to the map control.
        /// </summary>
        void WindowStateChangeGoogleMapControl(WindowState WinState);
        /// <summary>
        /// Takes a confirmation flag together with the replacement name.
        /// </summary>
        void RenameCameras(bool isOK, string nameToReplace);

        #region SiteView
        void UpdateRecordingServerSSLoption(ObjectList ResObj);
        #endregion

        #region Archiving
        /// <summary>
        /// Archiving schedules use a get, update, add and delete set, each over an ObjectList.
        /// </summary>
        void GetArchivingSchedule(ObjectList ResObj);
        void UpdateArchivingSchedule(ObjectList ResObj);
        void AddArchivingSchedule(ObjectList ResObj);
        void DeleteArchivingSchedule(ObjectList ResObj);
        #endregion

        #region federation
        /// <summary>
        /// Federation units, requests and events each arrive as a BaseObj sequence.
        /// </summary>
        void GetFederationUnitList(IEnumerable<BaseObj> unitList);
        void GetFederationRequestList(IEnumerable<BaseObj> unitList);
        void GetFederationEventList(IEnumerable<BaseObj> unitList);

        void EvtDDNSTest(DdnsTest ddnsTest);

        #endregion federation

        /// <summary>
        /// Enabling, disabling and the iris request each take a single string.
        /// </summary>
        void EnableIPAddrBox(string str);
        void DisableIPAddrBox(string str);
        void RequestPIris(string str);
    }
}
