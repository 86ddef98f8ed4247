using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.Control.Command;
using CommonLib.Package;
using ConfigurationManager.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using XTile;
using System.Runtime.CompilerServices;
using ConfigurationManager.Interface;

namespace ConfigurationManager.Infrastructure
{
    // Each method publishes a Message named after it, the argument (or the arguments as object[]) as its Payload.
    public class MessengerService : IMessengerService
    {
        public MessengerService()
        {
            Instance = this;
        }

        public static MessengerService Instance { get; private set; }

        public Messenger Messenger { get; } = new Messenger();

        private void Publish(object payload, [CallerMemberName] string name = null)
        {
            Messenger.Send(name, new Message(name) { Payload = payload });
        }

        public void GetUnitList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void GetEntityList(IEnumerable<BaseObj> entityList) => Publish(entityList);
        public void GetEventEmail(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void GetMediaGatewayList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void DeviceAutoScan(BaseCommand deviceIpScan) => Publish(deviceIpScan);
        public void LogInResponse(object[] items) => Publish(items);
        public void AddUnitList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void DeleteUnitList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void ChangeConfigView(string[] oldAndNewMenu) => Publish(oldAndNewMenu);
        public void OnLogoutEvent(string[] oldAndNewMenu) => Publish(oldAndNewMenu);
        public void UpdateUnitList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void TestEventEmail(RequestObj ResObj) => Publish(ResObj);
        public void BeforeSelectedUnitFromAssignSiteTree(UnitModel selectedUnit) => Publish(selectedUnit);
        public void AfterSelectedUnitFromAssignSiteTree(UnitModel selectedUnit) => Publish(selectedUnit);
        public void AfterSelectedUnitsFromAssignSiteTree(UnitModel selectedUnit) => Publish(selectedUnit);
        public void AfterSelectedUnitFromAssignUserGroupTree(UnitModel selectedUnit) => Publish(selectedUnit);
        public void OnGetLogInInfo(LogInInfo logInInfo) => Publish(logInInfo);
        public void ResCameraPresetList(RequestObj unitList) => Publish(unitList);
        public void ResConfigImport(RequestObj ResObj) => Publish(ResObj);
        public void ResConfigExport(RequestObj ResObj) => Publish(ResObj);
        public void ResDevUpdate(RequestObj ResObj) => Publish(ResObj);
        public void GetPresetGroup(PresetGroupCtrl presetGroupCtrl) => Publish(presetGroupCtrl);
        public void GetBackupScheduleList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void AddBackupScheduleList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void UpdateBackupScheduleList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void DeleteBackupScheduleList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void OnResponse(RequestObj ResObj) => Publish(ResObj);
        public void OnResponse(RES_CODE responseCode) => Publish(responseCode);
        public void OnEvent(EventObj EvtObj) => Publish(EvtObj);
        public void OnPasswordChangeResponse(RES_CODE responseCode) => Publish(responseCode);
        public void OnLogoutResponse(RES_CODE responseCode) => Publish(responseCode);
        public void OnForceLogoutResponse(EventObj EvtObj) => Publish(EvtObj);
        public void OnMainWindowCloseByLogoutResponse(RES_CODE responseCode) => Publish(responseCode);
        public void SelectedUnitChanged(UnitModel selectedUnit) => Publish(selectedUnit);
        public void FindObject(List<UnitModel> selectedUnit) => Publish(selectedUnit);
        public void SelectedExUnitChanged(UnitModel selectedUnit) => Publish(selectedUnit);
        public void OnAutoScanEvent(object[] items) => Publish(items);
        public void GetBackupStatus(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void ResGetBrodcastFilePath(EventActionTable eventActionTable) => Publish(eventActionTable);
        public void AfterSelectedUnitFromAssignBackupTree(BackupModel selectedUnit) => Publish(selectedUnit);
        public void PopCameraResolutionDlg(Object SelectedColumn) => Publish(SelectedColumn);
        public void PopCameraResolutionOneDlgCamera(Object SelectedColumn) => Publish(SelectedColumn);
        public void PopCameraResolutionOneDlgHigh(Object SelectedColumn) => Publish(SelectedColumn);
        public void PopCameraResolutionOneDlgLow(Object SelectedColumn) => Publish(SelectedColumn);
        public void PopCameraResolutionOneDlgRec(Object SelectedColumn) => Publish(SelectedColumn);
        public void LayoutFullScreen(bool isFullScreen) => Publish(isFullScreen);
        public void EvtIsInProgressDevOption(bool isInProgress) => Publish(isInProgress);
        public void ReqIMVPtzControl(PtzCtrl ctrl) => Publish(ctrl);
        public void GetBackupOption(SBOption sbOption) => Publish(sbOption);
        public void GetAbsPosition(PtzCtrl ptzCtrl) => Publish(ptzCtrl);
        public void AfterSelectedDevice(UnitModel selectedUnit) => Publish(selectedUnit);
        public void ReqGetMGDDNSIPAddr(string addr) => Publish(addr);
        public void ResGetMGDDNSIPAddr(string addr) => Publish(addr);
        public void ReqGetIPAddrForRegister(string addr) => Publish(addr);
        public void ResGetIPAddrForRegister(string addr) => Publish(addr);
        public void ReqGetIPAddrForModify(string addr) => Publish(addr);
        public void ResGetIPAddrForModify(string addr) => Publish(addr);
        public void ReqGetIPAddrForExRegister(string addr) => Publish(addr);
        public void ResGetIPAddrForExRegister(string addr) => Publish(addr);
        public void ReqGetIPAddrForExModify(string addr) => Publish(addr);
        public void ResGetIPAddrForExModify(string addr) => Publish(addr);
        public void ReqInitPAddrForRefresh(string addr) => Publish(addr);
        public void ReqGetIPAddrForMSCameraModify(string addr) => Publish(addr);
        public void ResGetIPAddrForMSCameraModify(string addr) => Publish(addr);
        public void CheckedInstantViewer(bool isChecked) => Publish(isChecked);
        public void CheckedInstantPlayer(bool isChecked) => Publish(isChecked);
        public void UpdateEventsSequenceList(LOG_TYPE logType, bool isChecked) => Publish(new object[] { logType, isChecked });
        public void UpdateCheckedOutputTree(string str) => Publish(str);
        public void DeleteEventSequenceList(string delete) => Publish(delete);
        public void CloseEditEventAction(bool clicked) => Publish(clicked);
        public void CheckedRecordingStart(bool isChecked) => Publish(isChecked);
        public void CheckedRecordingStop(bool isChecked) => Publish(isChecked);
        public void RdoDeviceChecked(UnitModel device) => Publish(device);
        public void DeviceCheckedChanged(UnitModel device) => Publish(device);
        public void EvtDeviceIPInstall(EventObj EvtObj) => Publish(EvtObj);
        public void SetIPInstallInfo(DeviceIpScan info) => Publish(info);
        public void ReqGetIPInstallInfo(DeviceIpScan info) => Publish(info);
        public void ResGetIPInstallInfo(DeviceIpInstall info) => Publish(info);
        public void ChangeLanguage(LANGUAGE_TYPE language) => Publish(language);
        public void UpdateDeviceResponse(RequestObj ResObj) => Publish(ResObj);
        public void UpdateDeviceEvent(EventObj EvtObj) => Publish(EvtObj);
        public void UpdateDeviceConnect(EventObj EvtObj) => Publish(EvtObj);
        public void UseDevicesName(bool isUse) => Publish(isUse);
        public void ResDDNSTest(DdnsTest ddnsTest) => Publish(ddnsTest);
        public void OnGetVideoList(VideoProfile videoList) => Publish(videoList);
        public void OnEventVideoList(VideoProfile videoList) => Publish(videoList);
        public void GetMediaServerDiskInfo(DiskInfoList diskInfos) => Publish(diskInfos);
        public void GetMediaServerRecordInfo(RecordInfo recInfo) => Publish(recInfo);
        public void GetMediaServerCameraList(ObjectList objContainer) => Publish(objContainer);
        public void OnUpdateMSCameraInfo(ObjectList objContainer, RES_CODE resCode) => Publish(new object[] { objContainer, resCode });
        public void OnPTZControlEvent(EventObj EvtObj) => Publish(EvtObj);
        public void ResConfigMSExport(RequestObj ResObj) => Publish(ResObj);
        public void ResConfigMSImport(RequestObj ResObj) => Publish(ResObj);
        public void ResConfigMSInit(RequestObj ResObj) => Publish(ResObj);
        public void ResConfigMSSWUpgrade(RequestObj ResObj) => Publish(ResObj);
        public void GetMSSystemSetting(SystemSettingInfo sysInfo) => Publish(sysInfo);
        public void GetMSVendor(ObjectList objList) => Publish(objList);
        public void GetMSRecProfile(ObjectList objList) => Publish(objList);
        public void SetEventList(List<EventInfoModel> evtList) => Publish(evtList);
        public void ReqGetEventList(string lst) => Publish(lst);
        public void ResGetEventList(List<EventInfoModel> evtList) => Publish(evtList);
        public void OnResEventTable(EventTable evtTable) => Publish(evtTable);
        public void GetMediaServerInfoFromRepository(List<ObjectList> objLists) => Publish(objLists);
        public void EventOfRsDiskInfo(ObjectList diskInfos) => Publish(diskInfos);
        public void EventOfMsCamInfo(ObjectList objContainer) => Publish(objContainer);
        public void EventMediaServerRecordInfo(RecordInfo recInfo) => Publish(recInfo);
        public void DoLoading(bool isLoading) => Publish(isLoading);
        public void OnUpdateRSDiskInfo(DiskInfo diskInfo) => Publish(diskInfo);
        public void GetGISServerInfo(GISServerInfo serverInfo) => Publish(serverInfo);
        public void ReqCheckPopChangeMediaGateway(bool isChangeMG) => Publish(isChangeMG);
        public void ResCheckPopChangeMediaGateway(bool isChangeMG) => Publish(isChangeMG);
        public void RequestChangeMediaGateway(ChangeMediagatewayInfo mgInfo) => Publish(mgInfo);
        public void SetXScreenMaskMode(int type) => Publish(type);
        public void ReqXScreenMaskSettings(int type) => Publish(type);
        public void ResXScreenMaskSettings(List<Figure> lstFigure) => Publish(lstFigure);
        public void ResGetTileStatus(TileStatus tileStatus) => Publish(tileStatus);
        public void SetLoginInfo(LogInInfo info) => Publish(info);
        public void ResChangeMGInfo(RequestObj ResObj) => Publish(ResObj);
        public void ResImageSettings(RequestObj ResObj) => Publish(ResObj);
        public void ResGetSSLOption(RequestObj ResObj) => Publish(ResObj);
        public void ResSSLFileInstall(RequestObj ResObj) => Publish(ResObj);
        public void GetPanoramaAssignInfo(RequestObj ResObj) => Publish(ResObj);
        public void SetLicenseTree(List<License> licenseList) => Publish(licenseList);
        public void ReqMediaOpen(Guid camUID) => Publish(camUID);
        public void ReqCancelPano(bool isCancelled) => Publish(isCancelled);
        public void ReqCreatePanoramaImage(bool createOrClose) => Publish(createOrClose);
        public void MoveGoogleMapControl(bool isVisible) => Publish(isVisible);
        public void WindowStateChangeGoogleMapControl(WindowState WinState) => Publish(WinState);
        public void RenameCameras(bool isOK, string nameToReplace) => Publish(new object[] { isOK, nameToReplace });
        public void UpdateRecordingServerSSLoption(ObjectList ResObj) => Publish(ResObj);
        public void GetArchivingSchedule(ObjectList ResObj) => Publish(ResObj);
        public void UpdateArchivingSchedule(ObjectList ResObj) => Publish(ResObj);
        public void AddArchivingSchedule(ObjectList ResObj) => Publish(ResObj);
        public void DeleteArchivingSchedule(ObjectList ResObj) => Publish(ResObj);
        public void GetFederationUnitList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void GetFederationRequestList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void GetFederationEventList(IEnumerable<BaseObj> unitList) => Publish(unitList);
        public void EvtDDNSTest(DdnsTest ddnsTest) => Publish(ddnsTest);
        public void EnableIPAddrBox(string str) => Publish(str);
        public void DisableIPAddrBox(string str) => Publish(str);
        public void RequestPIris(string str) => Publish(str);
    }
}
