/*
 * Keeps the device tree and the connection-info page of the device registration view in step with
 * the configuration service. OnUpdateUnitList takes status messages, finds the matching tree
 * models through linearDevices by Uuid, and refreshes their names and the selected unit's details.
 * ApplyExecute either validates and saves a unit directly through configMan.RequestCall, or asks
 * the messenger for an IP address; recorder and media-server camera saves are sent from
 * ResGetIPAddrForModify and ResGetIPAddrForMSCameraModify, which compare the edited unit with the
 * stored copy to pick a request type. The IsDoLoading flag is shared: those two handlers return at
 * once while it is true, and they set it whenever they start a save that shows the loading
 * indicator. The add and auto-register commands start or stop popup services and turn
 * IsEnabledDeviceConnectionInfoBaseView off or back on.
 */
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using XmlLib;

namespace ConfigurationManager.ViewModel
{
    public partial class DeviceRegistrationViewModel : ConfigViewModel
    {
        #region Device Tree

        #region Data Handling

        /// <summary>
        /// The payload is expected to be a sequence of BaseObj. Only entries whose Uuid is in
        /// linearDevices change anything.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {
            // Most types must match exactly through GetType(), so their subclasses are dropped,
            // but "is Camera" also accepts any Camera subclass. The cast to BaseUnit assumes every
            // accepted type derives from it.
            var deviceStatus = from e in message.Payload as IEnumerable<BaseObj>
                               where (e.GetType() == typeof(MediaGateway)
                                   || e.GetType() == typeof(TransactionServer)
                                   || e.GetType() == typeof(Recorder)
                                   || e is Camera
                                   || e.GetType() == typeof(Sensor)
                                   || e.GetType() == typeof(Relay)
                                   || e.GetType() == typeof(Epos))
                               select (BaseUnit)e;


            foreach (var item in deviceStatus)
            {
                // Entries whose Uuid is not registered in the tree are skipped silently.
                if (linearDevices.ContainsKey(item.Uuid))
                {
                    // One Uuid maps to a collection of UnitModel, so a device shown in several
                    // tree nodes has every node updated. Null slots are skipped.
                    var temp = linearDevices[item.Uuid];
                    foreach (UnitModel um in temp)
                    {
                        if (um == null)
                            continue;

                        // With device names on, Recorder and Camera show Name2 and other types
                        // show Name, and the description is left alone. With device names off,
                        // both name and description come from the status entry.
                        if (App.GetUseDeviceName())
                            um.Name = item.GetType() == (typeof(Recorder)) ? ((Recorder)item).Name2 : (item is Camera) ? ((Camera)item).Name2 : item.Name;
                        else
                        {
                            um.Name = item.Name;
                            um.Description = item.Description;
                        }
                        // Header images are rebuilt after the name change so the tree header shows
                        // the new text.
                        um.UpdateTreeViewItemHeaderImageStrings();

                        // For a selected recorder whose UID matches this node, the authority key,
                        // LOCAL_OCX port, name, version and description are copied into the
                        // selected BaseUnit. The casts assume that a status entry with a
                        // recorder's Uuid is itself a Recorder.
                        if (SelectedUnit != null && selectedUnit.UnitType == typeof(Recorder) && selectedUnit.UID == um.UID)
                        {
                            ((Recorder)selectedUnit.BaseUnit).UserAuthorityKey = ((Recorder)item).UserAuthorityKey;
                            ((Recorder)selectedUnit.BaseUnit).NetInfo.SetPort(ADDRESS_TYPE.LOCAL_OCX, 
                                                                                ((Recorder)item).NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX));
                            ((Recorder)selectedUnit.BaseUnit).Name = item.Name;
                            ((Recorder)selectedUnit.BaseUnit).NetInfo.m_strVersion = ((Recorder)item).NetInfo.m_strVersion;
                            ((Recorder)selectedUnit.BaseUnit).Description = item.Description;
                            SelectedViewModel.RefreshDeviceStatus();
                        }

                        // A selected Recorder passes both this block and the one above, so
                        // RefreshDeviceStatus runs twice for it. Cameras also get their version
                        // string copied.
                        if (SelectedUnit != null &&
                            (selectedUnit.UnitType == typeof(Recorder) || selectedUnit.UnitType == typeof(Camera)) &&
                            selectedUnit.UID == um.UID)
                        {
                            selectedUnit.STATUS = item.Status;
                            selectedUnit.NameWithoutIP = item.Name;
                            selectedUnit.Description = item.Description;

                            if (selectedUnit.UnitType == typeof(Camera))
                            {
                                ((Camera)selectedUnit.BaseUnit).NetInfo.m_strVersion= ((Camera)item).NetInfo.m_strVersion;
                            }
                            SelectedViewModel.RefreshDeviceStatus();
                        }
                        else if (SelectedUnit != null &&
                            (selectedUnit.UnitType == typeof(MediaGateway)) &&
                            selectedUnit.UID == um.UID)
                        {
                            ((MediaGateway)um.Unit).m_bUseTranscoder = ((MediaGateway)item).m_bUseTranscoder;
                            // The transcoder flag is written into the tree model, then
                            // SelectedUnit is set to that same model so the selection points at
                            // the updated object before the refresh.
                            SelectedUnit = um;
                            SelectedViewModel.RefreshDeviceStatus();
                        }
                    }
                }
            }
            // Raised once after the loop, so the button state is checked again after every status
            // message, whether or not anything matched.
            RaisePropertyChanged("IsSetupPageBtnEnabled");
        }

        /// <summary>
        /// Only a selected MediaGateway has its view refreshed when the language changes; every
        /// other selection is left as it is.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            if (SelectedUnit != null &&
                (selectedUnit.UnitType == typeof(MediaGateway)))
            {
                SelectedViewModel.RefreshDeviceStatus();
            }
        }

        /// <summary>
        /// Each read of the property builds a new RelayCommand instance.
        /// </summary>
        public ICommand RenameCamerasCommand
        {
            get { return new RelayCommand(RenameCamerasExecute); }
        }

        private void RenameCamerasExecute()
        {
            // A fresh popup model is prefilled with the selected unit's name without IP, then
            // shown with this view model as owner.
            RenameSetupPopup = new RenameCamerasPopUpViewModel();
            RenameSetupPopup.NameToReplace = selectedUnit.NameWithoutIP;
            dialog.ShowDialog(this, RenameSetupPopup);
        }

        #endregion

        #endregion

        #region Devcie Connection Info

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }

        /// <summary>
        /// Dispatches on the selected unit's type. MediaGateway and the plain types are saved here
        /// directly. A Recorder is not saved here: its save is sent later by ResGetIPAddrForModify,
        /// which reads the IP from its message payload. A Camera whose parent is a media server
        /// takes the same indirect route through ReqGetIPAddrForMSCameraModify.
        /// </summary>
        private void ApplyExecute()
        {
            if (SelectedUnit == null)
                return;

            // Captured for the sub-request choice in the last branch.
            var unitType = SelectedUnit.UnitType;

            if (SelectedUnit.UnitType == typeof(MediaGateway))
            {
                OneBtnMessageViewModel oneBtn = new OneBtnMessageViewModel();
                // One warning dialog model serves whichever check fails first; each failed check
                // returns without saving.
                oneBtn.MessageType = IMAGE_TYPE.WARNING_ICON;

                // With DDNS on, the DDNS ID must be non-empty and contain no space, so "ab cd" is
                // rejected. The SDK address is not checked on this path.
                if (((MediaGateway)selectedUnit.Unit).NetInfo.m_bUseDdns) // DDNS
                {
                    if ((((MediaGateway)SelectedUnit.Unit).NetInfo.m_strDdnsID == null) || (((MediaGateway)SelectedUnit.Unit).NetInfo.m_strDdnsID == ""))
                    {
                        oneBtn.Message = (String)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_ID");
                        dialog.ShowDialog(this, oneBtn);
                        return;
                    }
                    if (((MediaGateway)SelectedUnit.Unit).NetInfo.m_strDdnsID.Contains(' '))
                    {
                        oneBtn.Message = (String)TranslationManager.Instance.Translate("IDS_CMS_MSG_ID_CANNOT_BLANK");
                        dialog.ShowDialog(this, oneBtn);
                        return;
                    }
                }
                else
                {
                    String ipAdr = ((MediaGateway)selectedUnit.Unit).NetInfo.GetAddress(ADDRESS_TYPE.SDK);
                    if (ipAdr != "" && ipAdr != "0.0.0.0")
                    {
                        if (!CMCommUtil.IsValidIP(((MediaGateway)this.selectedUnit.Unit).NetInfo.GetAddress(ADDRESS_TYPE.SDK)))
                        {
                            oneBtn.Message = (String)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                            dialog.ShowDialog(this, oneBtn);
                            return;
                        }
                    }
                }

                // Reached only after every check for the active mode has passed.
                configMan.RequestCall(REQ_TYPE.SAVE, REQ_SAVE_TYPE.SAVE_MG,
                                      new List<BaseObj>() { SelectedUnit.Unit });
            }
            else if (SelectedUnit.UnitType == typeof(Recorder))
            {
                // For a media-server recorder, the system setting info, when loaded, is serialized
                // to XML and sent as a SYSTEM / SETTING_WEB_PORT config for this UID. When it is
                // null, this step is skipped but the IP request still goes out.
                if (((Recorder)selectedUnit.Unit).RecorderType == RECORDER_TYPE.MEDIA_SERVER)
                {
                    if (DeviceConnectionInfoViewModel.MSSystemSettingInfo != null)
                    {
                        MediaServerConfig MSConfig = new MediaServerConfig();
                        MSConfig.Uuid = selectedUnit.UID;
                        MSConfig.m_nMsCommand = (uint)MediaServerConfig.MSCOMMAND.SYSTEM;
                        MSConfig.m_nMsSubCommand = (uint)MediaServerConfig.MSSYSTEM.SETTING_WEB_PORT;
                        MSConfig.m_strXmlData = XMLSerializeManager.SerializeString(DeviceConnectionInfoViewModel.MSSystemSettingInfo.SystemSettingInfo);
                        configMan.RequestCall(REQ_TYPE.REQ_MEDIA_SERVER_CONFIG, REQ_MEDIA_SERVER_CONFIG_TYPE.SETTING,
                            new List<BaseObj>() { MSConfig });
                    }
                }
                messenger.ReqGetIPAddrForModify("request");
            }

            // This is a separate if, but MediaGateway and Recorder match none of its branches. A
            // Camera under a media server goes to the MS path; any other Camera falls into the
            // next branch.
            if (SelectedUnit.UnitType == typeof(Camera) && CameraConnectionInfoViewModel.IsParentMediaServer)
            {
                messenger.ReqGetIPAddrForMSCameraModify("request");
            }
            else if (SelectedUnit.UnitType == typeof(TransactionServer) ||
                SelectedUnit.UnitType == typeof(Camera) ||
                SelectedUnit.UnitType == typeof(Sensor) ||
                SelectedUnit.UnitType == typeof(Relay) ||
                SelectedUnit.UnitType == typeof(Epos))
            {
                // The enclosing condition admits only these five types, so the SAVE_NONE fallback
                // is never chosen.
                SUB_REQ_TYPE subReqType =
                        unitType == typeof(TransactionServer) ? REQ_SAVE_TYPE.SAVE_TS :
                        unitType == typeof(Camera) ? SUB_REQ_TYPE.SAVE_CAMERA :
                        unitType == typeof(Sensor) ? SUB_REQ_TYPE.SAVE_SENSOR :
                        unitType == typeof(Relay) ? SUB_REQ_TYPE.SAVE_RELAY :
                        unitType == typeof(Epos) ? SUB_REQ_TYPE.SAVE_EPOS :
                        SUB_REQ_TYPE.SAVE_NONE;

                configMan.RequestCall(REQ_TYPE.SAVE, subReqType,
                                      new List<BaseObj>() { SelectedUnit.Unit });

            }
        }

        #endregion

        #region Response
        private void ResGetMGDDNSIPAddr(Message message)
        {
        }

        private void ResGetIPAddrForModify(Message message)
        {
            // Blocks a second save while one that shows the loading indicator is still pending.
            if (IsDoLoading == true)
                return;

            // Only recorders are handled; for any other selected type this returns without doing
            // anything.
            var targetUnit = SelectedUnit.Unit as Recorder;
            if (targetUnit == null)
                return;

            // Both ports must lie in 0–65535. LOCAL is checked first, so a LOCAL port of 70000
            // shows only the device-port message, even if LOCAL_OCX is also out of range.
            if (targetUnit.NetInfo.GetPort(ADDRESS_TYPE.LOCAL) < 0 ||
                targetUnit.NetInfo.GetPort(ADDRESS_TYPE.LOCAL) > 65535)
            {
                OneBtnMessageViewModel oneBtn = new OneBtnMessageViewModel();
                oneBtn.Message =
                        (String)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DEVICE_PORT");
                oneBtn.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtn);
                return;
            }
            else if (targetUnit.NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX) < 0 ||
                     targetUnit.NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX) > 65535)
            {
                OneBtnMessageViewModel oneBtn = new OneBtnMessageViewModel();
                oneBtn.Message =
                        (String)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_HTTP_PORT");
                oneBtn.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtn);
                return;
            }
            else
            {
                // rec is the stored copy held by configMan and serves as the baseline. targetUnit
                // is the edited unit that gets sent.
                var rec = configMan.GetUnitWithUID(SelectedUnit.UID) as Recorder;
                if (rec == null)
                    return;

                // Snapshots the stored recorder before any change and marks the edit as not
                // discarded.
                ReqDeviceInfo = rec.Copy();
                isDiscard = false;
                String ip;
                // The payload is cast to string. For any connect type other than IP, it is
                // replaced by the edited LOCAL address.
                ip = (string)message.Payload; //string from dialog
                if (((Recorder)SelectedUnit.Unit).NetInfo.m_nConnectType != CONNECT_TYPE.IP)
                    ip = ((Recorder)SelectedUnit.Unit).NetInfo.GetAddress(ADDRESS_TYPE.LOCAL);

                bool bInfoChange = false;
                bool bPWChange = false;

                // Name or description edits count as an info change.
                bInfoChange = targetUnit.Name != rec.Name ||
                              targetUnit.Description != rec.Description;

                // A change to any connection field (connect type, address, MAC, either port, DDNS
                // ID, ID, media protocol) is grouped with a password change, because both lead to
                // the same full save path below.
                bPWChange = rec.NetInfo.m_nConnectType != targetUnit.NetInfo.m_nConnectType
                            || rec.NetInfo.GetAddress(ADDRESS_TYPE.LOCAL) != ip
                            || rec.NetInfo.m_strMacAddress != targetUnit.NetInfo.m_strMacAddress
                            || rec.NetInfo.GetPort(ADDRESS_TYPE.LOCAL) != targetUnit.NetInfo.GetPort(ADDRESS_TYPE.LOCAL)
                            || rec.NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX) != targetUnit.NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX)
                            || rec.NetInfo.m_strDdnsID != targetUnit.NetInfo.m_strDdnsID
                            || rec.NetInfo.m_strID != targetUnit.NetInfo.m_strID
                            || rec.NetInfo.m_nMedProtocolType != targetUnit.NetInfo.m_nMedProtocolType;

                // The peer address always comes from the stored copy, not from the edit.
                SelectedUnit.BaseUnit.PeerAddress = rec.PeerAddress;
                // For IP connections, the dialog IP is written into both the LOCAL and LOCAL_OCX
                // slots. A value of exactly "..." clears both slots to empty.
                if (((Recorder)SelectedUnit.Unit).NetInfo.m_nConnectType == CONNECT_TYPE.IP)
                {
                    ((Recorder)SelectedUnit.Unit).NetInfo.SetAddress(ADDRESS_TYPE.LOCAL, ip);
                    ((Recorder)SelectedUnit.Unit).NetInfo.SetAddress(ADDRESS_TYPE.LOCAL_OCX, ip);
                    if (((Recorder)SelectedUnit.Unit).NetInfo.GetAddress(ADDRESS_TYPE.LOCAL) == "...")
                    {
                        ((Recorder)SelectedUnit.Unit).NetInfo.SetAddress(ADDRESS_TYPE.LOCAL, "");
                        ((Recorder)SelectedUnit.Unit).NetInfo.SetAddress(ADDRESS_TYPE.LOCAL_OCX, "");
                    }
                }

                // A non-empty password counts as newly typed. It is encrypted with StrongPW and
                // stored as BitConverter hex, so bytes 0x1A,0x2B become "1A-2B", and it forces
                // bPWChange. An empty password keeps the stored one.
                if (targetUnit.NetInfo.m_strPassword != "")
                {
                    StrongPW strongPW = new StrongPW();
                    byte[] passwordEncry = strongPW.EncryptPW(targetUnit.NetInfo.m_strPassword);
                    targetUnit.NetInfo.m_strPassword = BitConverter.ToString(passwordEncry);
                    bPWChange = true;
                }
                else
                {
                    targetUnit.NetInfo.m_strPassword = rec.NetInfo.m_strPassword;
                }

                // Every occurrence of the first token in the model type string is rewritten to the
                // second before the unit is sent.
                targetUnit.NetInfo.m_strModelType = targetUnit.NetInfo.m_strModelType.Replace("Fensafen", "Quavilor");

                // Choosing the request: no change on a disabled or disconnected unit sends MODIFY.
                // Info plus connection/password changes, or connection/password changes alone,
                // send a full SAVE and re-enable the unit. An info-only change sends a
                // SUB_REQ_TYPE save without the loading indicator. No change on a connected unit
                // sends nothing.
                if (bInfoChange == false && bPWChange == false && (targetUnit.Disable || targetUnit.Status == ENTITY_STATUS.DISCONNECTED))
                {							// just save
                    // 등록만 되고 네트워크가 확인 안됐을 경우 대기로 전환 해야 함.
                    IsDoLoading = true;
                    messenger.DoLoading(true);
                    configMan.RequestCall(REQ_TYPE.MODIFY, REQ_SAVE_TYPE.SAVE_RECORDER,
                                      new List<BaseObj>() { SelectedUnit.Unit });
                }
                else if (bInfoChange == true && bPWChange == true)
                {                            // change info and password
                    IsDoLoading = true;
                    messenger.DoLoading(true);
                    // Clearing Disable means a disabled or disconnected recorder is saved as
                    // enabled.
                    if (targetUnit.Disable || targetUnit.Status == ENTITY_STATUS.DISCONNECTED)
                        targetUnit.Disable = false;
                    configMan.RequestCall(REQ_TYPE.SAVE, REQ_SAVE_TYPE.SAVE_RECORDER,
                                      new List<BaseObj>() { SelectedUnit.Unit });
                }
                else if (bInfoChange == true)
                {
                    // No loading indicator here, so IsDoLoading is left as it was and later
                    // replies are not blocked.
                    configMan.RequestCall(REQ_TYPE.SAVE, SUB_REQ_TYPE.SAVE_RECORDER,
                                          new List<BaseObj>() { SelectedUnit.Unit });
                }
                else if (bPWChange == true)
                {
                    IsDoLoading = true;
                    messenger.DoLoading(true);
                    if (targetUnit.Disable || targetUnit.Status == ENTITY_STATUS.DISCONNECTED)
                        targetUnit.Disable = false;
                    configMan.RequestCall(REQ_TYPE.SAVE, REQ_SAVE_TYPE.SAVE_RECORDER,
                                      new List<BaseObj>() { SelectedUnit.Unit });
                }
                else
                {
                    // Reached only when the typed password was empty, so the stored password was
                    // copied in above; it is cleared again here and nothing is sent.
                    targetUnit.NetInfo.m_strPassword = "";
                }
            }

        }

        /// <summary>
        /// Media-server camera variant. camera is the stored copy, targetUnitData is the edited
        /// camera, and MSTargetUnitData is the recorder selected in the media-server camera
        /// connection view. That recorder supplies the camera's connection fields.
        /// </summary>
        private void ResGetIPAddrForMSCameraModify(Message message)
        {
            if (IsDoLoading == true)
                return;

            var camera = configMan.GetUnitWithUID(SelectedUnit.UID) as Camera;
            if (camera == null)
                return;
            // The snapshot is taken before the type checks below, so ReqCameraInfo and isDiscard
            // are set even when a later check returns.
            ReqCameraInfo = (Camera)((BaseUnit)camera).Copy();
            isDiscard = false;

            if (!(SelectedUnit.Unit is Camera)) return;

            Camera targetUnitData = (Camera)SelectedUnit.Unit;

            // Returns when no media-server unit is selected or the selection is not a Recorder.
            if (this.CameraConnectionInfoViewModel.MSCameraConnectionInfoViewModel.SelectedUnit.Unit == null)
                return;
            if (!(this.CameraConnectionInfoViewModel.MSCameraConnectionInfoViewModel.SelectedUnit.Unit is Recorder)) return;
            Recorder MSTargetUnitData = (Recorder)this.CameraConnectionInfoViewModel.MSCameraConnectionInfoViewModel.SelectedUnit.Unit;

            String ip;
            ip = (string)message.Payload; //string from dialog
            // For any connect type other than IP, the media-server recorder's LOCAL address
            // replaces the dialog IP.
            if (MSTargetUnitData.NetInfo.m_nConnectType != CONNECT_TYPE.IP) ip = MSTargetUnitData.NetInfo.GetAddress(ADDRESS_TYPE.LOCAL);

            bool bInfoChange = false;
            bool bPWChange = false;

            // For cameras, install type, channel subtype and shortcut also count as info changes,
            // besides name and description.
            bInfoChange = ((camera.Name != targetUnitData.Name) ||
                          (camera.Description != targetUnitData.Description) ||
                            camera.m_nInstType != targetUnitData.m_nInstType ||
                            camera.ChannelSubType != targetUnitData.ChannelSubType ||
                            camera.m_strShortCut != targetUnitData.m_strShortCut);

            // The stored camera's connection fields are compared with the media-server recorder's,
            // not with the edited camera's.
            bPWChange = (camera.NetInfo.m_nConnectType != MSTargetUnitData.NetInfo.m_nConnectType)
                        || (camera.NetInfo.GetAddress(ADDRESS_TYPE.LOCAL) != ip)
                        || (camera.NetInfo.m_strMacAddress != MSTargetUnitData.NetInfo.m_strMacAddress)
                        || (camera.NetInfo.GetPort(ADDRESS_TYPE.LOCAL) != MSTargetUnitData.NetInfo.GetPort(ADDRESS_TYPE.LOCAL))
                        || (camera.NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX) != MSTargetUnitData.NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX))
                        || (camera.NetInfo.m_strDdnsID != MSTargetUnitData.NetInfo.m_strDdnsID)
                        || (camera.NetInfo.m_strID != MSTargetUnitData.NetInfo.m_strID)
                        || (camera.NetInfo.m_nMedProtocolType != MSTargetUnitData.NetInfo.m_nMedProtocolType);

            targetUnitData.NetInfo.m_strVendorName = MSTargetUnitData.NetInfo.m_strVendorName;
            targetUnitData.NetInfo.m_strModelName = MSTargetUnitData.NetInfo.m_strModelName;
            targetUnitData.NetInfo.m_strModelType = MSTargetUnitData.NetInfo.m_strModelType.Replace("Fensafen", "Quavilor");
            // The cast assumes the selected media-server model is a DeviceModel; its MACAll value
            // becomes the camera's MAC.
            targetUnitData.NetInfo.m_strMacAddress = ((DeviceModel)(this.CameraConnectionInfoViewModel.MSCameraConnectionInfoViewModel.SelectedUnit)).MACAll;
            targetUnitData.NetInfo.m_nConnectType = MSTargetUnitData.NetInfo.m_nConnectType;
            // The connect type was copied on the line above, so this tests the media-server
            // recorder's connect type.
            if (((Camera)SelectedUnit.Unit).NetInfo.m_nConnectType == CONNECT_TYPE.IP)
            {
                targetUnitData.NetInfo.SetAddress(ADDRESS_TYPE.LOCAL, ip);
                if (targetUnitData.NetInfo.GetAddress(ADDRESS_TYPE.LOCAL) == "...") targetUnitData.NetInfo.SetAddress(ADDRESS_TYPE.LOCAL, "");
            }
            else targetUnitData.NetInfo.SetPort(ADDRESS_TYPE.LOCAL, MSTargetUnitData.NetInfo.GetPort(ADDRESS_TYPE.LOCAL));

            // Runs after either branch, so the camera always ends up with the recorder's LOCAL
            // port.
            targetUnitData.NetInfo.SetPort(ADDRESS_TYPE.LOCAL, MSTargetUnitData.NetInfo.GetPort(ADDRESS_TYPE.LOCAL));
            targetUnitData.NetInfo.SetPort(ADDRESS_TYPE.LOCAL_OCX, MSTargetUnitData.NetInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX));
            targetUnitData.NetInfo.m_strDdnsID = MSTargetUnitData.NetInfo.m_strDdnsID;
            targetUnitData.NetInfo.m_strID = MSTargetUnitData.NetInfo.m_strID;
            targetUnitData.NetInfo.m_strVersion = MSTargetUnitData.NetInfo.m_strVersion;
            targetUnitData.NetInfo.m_nMedProtocolType = MSTargetUnitData.NetInfo.m_nMedProtocolType;

            // The media-server recorder's typed password is encrypted into the camera and forces
            // bPWChange. When it is empty, the stored camera password is kept.
            if (MSTargetUnitData.NetInfo.m_strPassword != "")
            {
                StrongPW strongPW = new StrongPW();
                byte[] passwordEncry = strongPW.EncryptPW(MSTargetUnitData.NetInfo.m_strPassword);
                targetUnitData.NetInfo.m_strPassword = BitConverter.ToString(passwordEncry);
                bPWChange = true;
            }
            else
            {
                targetUnitData.NetInfo.m_strPassword = camera.NetInfo.m_strPassword;
            }

            // Same decision table as for recorders, except that the no-change case uses
            // REQ_MANIPULATE_REPOSITORY. There is no final else, so a connected camera with no
            // changes sends nothing and keeps the password set above.
            if (bInfoChange == false && bPWChange == false && (targetUnitData.Disable || targetUnitData.Status == ENTITY_STATUS.DISCONNECTED))
            {							// just save
                // 등록만 되고 네트워크가 확인 안됐을 경우 대기로 전환 해야 함.
                IsDoLoading = true;
                messenger.DoLoading(true);
                configMan.RequestCall(REQ_TYPE.REQ_MANIPULATE_REPOSITORY,
                                      REQ_SAVE_TYPE.SAVE_CAMERA,
                                      new List<BaseObj>() { SelectedUnit.Unit });
            }
            else if (bInfoChange == true && bPWChange == true)
            {                            // change info and password
                IsDoLoading = true;
                messenger.DoLoading(true);
                if (targetUnitData.Disable || targetUnitData.Status == ENTITY_STATUS.DISCONNECTED)
                    targetUnitData.Disable = false;
                configMan.RequestCall(REQ_TYPE.SAVE, REQ_SAVE_TYPE.SAVE_CAMERA,
                                      new List<BaseObj>() { SelectedUnit.Unit });
            }
            else if (bInfoChange == true)
            {                            // change info
                configMan.RequestCall(REQ_TYPE.SAVE, SUB_REQ_TYPE.SAVE_CAMERA,
                                      new List<BaseObj>() { SelectedUnit.Unit });
            }
            else if (bPWChange == true)
            {                            // change password
                IsDoLoading = true;
                messenger.DoLoading(true);
                if (targetUnitData.Disable || targetUnitData.Status == ENTITY_STATUS.DISCONNECTED)
                    targetUnitData.Disable = false;
                configMan.RequestCall(REQ_TYPE.SAVE, REQ_SAVE_TYPE.SAVE_CAMERA,
                                      new List<BaseObj>() { SelectedUnit.Unit });
            }
        }
        #endregion

        #region Add/Auto Register

        public ICommand PopAddMediaGatewayCommand
        {
            get { return new RelayCommand<UIElement>((ui) => PopAddMediaGatewayExecute(ui)); }
        }

        /// <summary>
        /// A null UI argument aborts. Otherwise the shared instance gets the current Devices, its
        /// service is started, and the base view stays disabled until AddMGCloseExecute turns it
        /// back on.
        /// </summary>
        private void PopAddMediaGatewayExecute(UIElement targetUI)
        {
            if (targetUI == null)
                return;

            AddMediaGatewayViewModel = ConfigurationManager.ViewModel.AddMediaGatewayViewModel.Instance;
            AddMediaGatewayViewModel.Units = Devices;
            AddMediaGatewayViewModel.StartService();

            IsEnabledDeviceConnectionInfoBaseView = false;
        }

        public RelayCommand AddMGCloseCommand
        {
            get { return new RelayCommand(AddMGCloseExecute); }
        }

        private void AddMGCloseExecute()
        {
            // Stops the popup's service before the base view is enabled again.
            AddMediaGatewayViewModel.StopService();

            IsEnabledDeviceConnectionInfoBaseView = true;
        }

        public RelayCommand PopAddTransactionServerCommand
        {
            get { return new RelayCommand(PopAddTransactionServerExecute); }
        }

        /// <summary>
        /// Same pattern as the media gateway popup, but the command takes no UI argument, so
        /// nothing is checked before the service starts.
        /// </summary>
        private void PopAddTransactionServerExecute()
        {
            AddTransactionServerViewModel = ConfigurationManager.ViewModel.AddTransactionServerViewModel.Instance;
            AddTransactionServerViewModel.Units = Devices;
            AddTransactionServerViewModel.StartService();

            IsEnabledDeviceConnectionInfoBaseView = false;
        }

        public RelayCommand AddTSCloseCommand
        {
            get { return new RelayCommand(AddTSCloseExecute); }
        }

        private void AddTSCloseExecute()
        {
            AddTransactionServerViewModel.StopService();

            IsEnabledDeviceConnectionInfoBaseView = true;
        }

        public RelayCommand AutoCloseCommand
        {
            get { return new RelayCommand(AutoCloseExecute); }
        }

        /// <summary>
        /// Stops the auto-register service, then registers OnResponse with the messenger for the
        /// "OnResponse" token.
        /// </summary>
        private void AutoCloseExecute()
        {
            DeviceAutoRegisterViewModel.StopService();
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
        }

        public ICommand PopAddAutoRegisterDeviceCommand
        {
            get
            {
                // Forwards the bound UIElement parameter to PopAddAutoRegisterDeviceExecute.
                return new RelayCommand<UIElement>((ui) => PopAddAutoRegisterDeviceExecute(ui));
            }
        }
        #endregion
    }
}
