/*
 * Turns server replies and user commands into dialogs, reselections and follow-up requests for the
 * device registration screen. OnResponse takes each RequestObj reply, refreshes SelectedUnit from
 * configMan, stops the loading indicators, and passes the reply to PopDeviceStatus.
 * PopDeviceStatus maps result codes to localized text and may resend the pending ReqDeviceInfo or
 * ReqCameraInfo. It shares the isDiscard flag across replies, so the order in which replies arrive
 * matters. Other members open the transaction server's web page, prepare the import/export dialog,
 * keep the rename permission in step with the device-name option, and relay media gateway and DDNS
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;

using LogLib;
using CommonLib.Channels;
using CommonLib;
using CommonLib.Control;
using System.Security.Cryptography;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using ConfigurationManager.Model;
using CommonMessageForms;
using CommonLib.Comm;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using CommonModuleLib;
using System.ServiceProcess;
using System.Windows.Controls;
using System.Threading;
using ScheduleBackupCommonLib;

namespace ConfigurationManager.ViewModel
{
    public partial class DeviceRegistrationViewModel : ConfigViewModel
    {
        #region ICommand

        /// <summary>
        /// Each read builds a new RelayCommand around PopTSDeviceSetupExecute, so bindings never
        /// share command state.
        /// </summary>
        public ICommand PopTSDeviceSetupCommand
        {
            get { return new RelayCommand(PopTSDeviceSetupExecute); }
        }


        /// <summary>
        /// Without a selection it only shows a warning dialog. Otherwise it builds a session id
        /// from the selected server's UUID and opens the server's web index page with that id in
        /// the browser found by GetSystemDefaultBrowser.
        /// </summary>
        private void PopTSDeviceSetupExecute()
        {
            if (selectedUnit == null)
            {
                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                oneVm.Message = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DEVICE");
                oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneVm);
            }
            else
            {
                TransactionServer transactionServer = null;
                // The selected unit must hold a TransactionServer; any other unit type makes this
                // cast throw InvalidCastException.
                transactionServer = (TransactionServer)SelectedUnit.Unit;

                StrongPW pw = new StrongPW();

                
                // The UUID's string form is encrypted by StrongPW, and the resulting bytes become
                // the sessionid query value.
                byte[] encryptedUuid = pw.EncryptPW(transactionServer.Uuid.ToString());
                // BitConverter writes each byte as two uppercase hex digits joined by dashes. For
                // example, bytes 0x0A, 0xFF give "0A-FF", and removing the dashes below gives
                // "0AFF".
                string sessionId = BitConverter.ToString(encryptedUuid);
                sessionId = sessionId.Replace("-", "");

                string strDefalutBrowser = GetSystemDefaultBrowser();


                string strURL = string.Format("http://{0}:{1}/web/index.html?sessionid={2}", transactionServer.NetInfo.GetAddress(ADDRESS_TYPE.ADDR_FIRST), transactionServer.NetInfo.GetPort(NET_PORT_TYPE.PORT_FIRST), sessionId);

                System.Diagnostics.Process.Start(strDefalutBrowser, strURL);
            }
        }
        
        /// <summary>
        /// Reads the default value of the HTTP open command under HKEY_CLASSES_ROOT and reduces it
        /// to an executable path. The value is lowercased and has its double quotes removed, so the
        /// returned path is always lowercase.
        /// </summary>
        private string GetSystemDefaultBrowser()
        {
            string name = string.Empty;
            RegistryKey regKey = null;

            try
            {
                regKey = Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false);

                //get rid of the enclosing quotes
                name = regKey.GetValue(null).ToString().ToLower().Replace("" + '\"', "");

                // A command value such as "c:\dir\browser.exe" -- "%1" becomes c:\dir\browser.exe
                // -- %1 after quote removal. Cutting four characters past the last ".exe" leaves
                // c:\dir\browser.exe.
                if (!name.EndsWith("exe"))
                    //get rid of all after the ".exe"
                    name = name.Substring(0, name.LastIndexOf(".exe") + 4);
            }
            catch (Exception ex)
            {
                // On any failure, including a missing key that leaves regKey null, the result is a
                // sentence naming the exception type, the failing method and this class rather
                // than a path.
                name = string.Format("ERROR: An exception of type: {0} occurred in method: {1} in the following module: {2}", ex.GetType(), ex.TargetSite, this.GetType());
            }
            finally
            {
                // The key is closed on both the success and the failure path. The null check
                // covers the case where OpenSubKey found nothing.
                if (regKey != null)
                    regKey.Close();
            }

            return name;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of src with SHA-256 and returns the digest as text. The digest is
        /// 32 bytes, so the result is always 64 lowercase hex characters.
        /// </summary>
        public static string GetHashSha256_UTF(string src)
        {
            //轉字串為二進位
            byte[] SrcByte = Encoding.UTF8.GetBytes(src);
            SHA256Managed sha256 = new SHA256Managed();
            byte[] HashByte = sha256.ComputeHash(SrcByte);

            string retStr = string.Empty;
            foreach (byte item in HashByte)
            {
                // The x2 format pads each byte to two lowercase digits, so 0x0A becomes "0a" and
                // not "a". Without the padding, the output length would vary.
                retStr += string.Format("{0:x2}", item);
            }
            return retStr;
        }

        /// <summary>
        /// Base64 of the UTF-8 bytes. For example, "ab" is bytes 0x61 0x62 and encodes to "YWI=",
        /// with one pad character because two bytes fill only part of a three-byte group.
        /// </summary>
        public static string Base64Encode(string src)
        {
            byte[] src_ary = Encoding.UTF8.GetBytes(src);
            return Convert.ToBase64String(src_ary);
        }

        /// <summary>
        /// The command parameter is the target UIElement. A new RelayCommand is built on each read.
        /// </summary>
        public ICommand PopDeviceImportExportUpdateCommand
        {
            get { return new RelayCommand<UIElement>((ui) => PopDeviceImportExportUpdateExecute(ui)); }
        }

        /// <summary>
        /// Returns at once when no target element is passed. Otherwise it resolves the
        /// import/export/update view model from the Unity container and stores it for binding.
        /// </summary>
        private void PopDeviceImportExportUpdateExecute(UIElement targetUI)
        {
            if (targetUI == null) return;

            this.DeviceImportExportUpdateViewModel = App.GetContainer().Resolve<DeviceImportExportUpdateViewModel>();

            //對話框Update裡DeviceTree
            this.DeviceImportExportUpdateViewModel.Devices = this.Devices;
            // Both the dialog's view model and its media server child receive this view model's
            // own Devices collection, so the dialog's device tree reflects the same list.
            this.DeviceImportExportUpdateViewModel.MediaServerImportExportUpdateViewModel.Devices = this.Devices;
        }

        /// <summary>
        /// The payload must be a boxed bool; any other payload type throws when cast.
        /// </summary>
        private void EvtIsInProgressDevOption(Message message)
        {
            this.IsInProgressDevOption = (bool)message.Payload;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Handles each request reply. An account check shows a single result dialog. Any other
        /// reply may refresh the selection and stop the loading indicators, always goes through
        /// PopDeviceStatus and ReqGetMSSystemSetting, and may then reselect from linearDevices and
        /// show a shortcut or finished dialog.
        /// </summary>
        public void OnResponse(Message message)
        {
            CommonLib.RequestObj callreq = (CommonLib.RequestObj)message.Payload;

            // A reply whose data list is empty is dropped entirely, with no dialog, no status
            // handling and no loading reset. This also guarantees PopDeviceStatus a first data
            // element when it is called from here.
            if (callreq.m_lstData.Count == 0) return;

            // Success and failure share the warning icon. Only the text differs: the succeed
            // string or the password-mismatch string.
            if (callreq.m_nCommand == REQ_TYPE.CMD_CHECK_USER_ACCOUNT)//20009
            {
                string resText = "";
                if (callreq.m_nResCode == RES_CODE.NoError)
                { resText = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_SUCCEED2"); }
                else
                { resText = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_POP_NOTMATCH_PW"); }
                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                oneVm.Message = resText;
                oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneVm);
            }
            else
            {
                // These are the register, update and rename replies. The selection is rebuilt from
                // configMan's current unit for the same UID, and the rebuilt unit's NetInfo
                // password is blanked for recorders and cameras.
                if (callreq.m_nCommand == REQ_TYPE.CMD_CHANGE_USE_DEVICE_NAME || callreq.m_nCommand == REQ_TYPE.CMD_REGISTER_ACK ||
                    callreq.m_nCommand == REQ_TYPE.CMD_UPDATE || callreq.m_nCommand == REQ_TYPE.CMD_UPDATE_ACK ||
                (callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_REQ_REGISTER) ||
                    (callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_REGISTER))
                {
                    if (SelectedUnit != null)
                    {
                        BaseUnit bu = configMan.GetUnitWithUID(SelectedUnit.UID);
                        if (bu != null)
                        {
                            SelectedUnit = new UnitModel(bu);
                            if (bu.GetType() == typeof(Recorder)) 
                            {
                                ((Recorder)SelectedUnit.Unit).NetInfo.m_strPassword = "";
                            }
                            else if (bu is Camera) 
                            {
                                ((Camera)SelectedUnit.Unit).NetInfo.m_strPassword = "";
                            }
                        }
                    }
                    // The connection timer and every loading flag are cleared for these replies
                    // whatever their result code, so a failed registration also ends the loading
                    // state.
                    DeviceConnectionInfoViewModel.m_DeviceConnectTimer.Stop();
                    DeviceConnectionInfoViewModel.IsDoLoading = false;
                    CameraConnectionInfoViewModel.MSCameraConnectionInfoViewModel.IsDoLoading = false;
                    messenger.DoLoading(false);
                }

                // Both calls run for every reply other than an account check, before the shortcut
                // and device-info handling below.
                PopDeviceStatus(callreq);
                ReqGetMSSystemSetting();

                // In each line, && binds tighter than ||, so each line pairs CMD_TS_MSG with one
                // subcommand. Several of them are SUB_MSG_RESULT values cast to SUB_REQ_TYPE, and
                // one is the raw value 8196.
                if (callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == (SUB_REQ_TYPE)SUB_MSG_RESULT.RES_SHORTCUT_INFO ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == (SUB_REQ_TYPE)SUB_MSG_RESULT.SUB_RES_SHORTCUT_INFO ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == (SUB_REQ_TYPE)SUB_MSG_RESULT.SUB_RES_DEVICE_INFO ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == (SUB_REQ_TYPE)SUB_MSG_RESULT.RES_EXPORT_DEVICE_INFO ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == (SUB_REQ_TYPE)SUB_MSG_RESULT.RES_IMPORT_DEVICE_INFO ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_REQ_UPDATE_DEVICE_INFO ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_REGISTER_ENHCAMERA ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_UPDATE_ENHCAMERA ||
                    callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && (int)callreq.m_nSubCommand == 8196)
                {
                    if (SelectedUnit != null)
                    {
                        BaseUnit bu = configMan.GetUnitWithUID(SelectedUnit.UID);
                        if (bu != null)
                        {
                            // The selection is replaced by the first UnitModel listed under the
                            // unit's Uuid in linearDevices, not by a new UnitModel as above.
                            List<UnitModel> results = this.linearDevices[bu.Uuid];
                            // An empty list returns from OnResponse, which also skips the shortcut
                            // and finished dialogs below.
                            if (results.Count == 0) return;
                            SelectedUnit = results[0];
                            if (bu.GetType() == typeof(Recorder))
                            {
                                ((Recorder)SelectedUnit.Unit).NetInfo.m_strPassword = "";
                            }
                            else if (bu is Camera)
                            {
                                ((Camera)SelectedUnit.Unit).NetInfo.m_strPassword = "";
                            }
                        }
                    }                    

                    // The enhanced-camera register and update replies are excluded here because
                    // PopDeviceStatus already reports them. Result codes other than the two
                    // handled cases show nothing.
                    if (callreq.m_nCommand == REQ_TYPE.CMD_TS_MSG && callreq.m_nSubCommand != SUB_REQ_TYPE.SUB_CMD_RES_REGISTER_ENHCAMERA &&
                        callreq.m_nSubCommand != SUB_REQ_TYPE.SUB_CMD_RES_UPDATE_ENHCAMERA)
                    {
                        switch (callreq.m_nResCode)
                        {
                            case RES_CODE.ERR_DUPLICATE_HOTKEY:
                                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                                oneVm.Message = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_DUPLICATE_SHORTCUT_KEY");
                                oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, oneVm);
                                break;
                            case RES_CODE.NoError:
                                OneBtnMessageViewModel oneVm2 = new OneBtnMessageViewModel();
                                oneVm2.Message = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("STRING_FINISHED");
                                oneVm2.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, oneVm2);
                                break;

                        }
                    }
                }
            }

        }


        /// <summary>
        /// Maps a reply's result code to localized text, decides whether to show a one-button or a
        /// two-button dialog, and may resend the pending device or camera request. Three flags
        /// steer the final step: isCompleteOrCancel marks a failed registration that qualifies for
        /// resending, isMismatchName marks an enhanced-camera model mismatch, and isDuplicateName
        /// blocks the resend.
        /// </summary>
        public void PopDeviceStatus(CommonLib.RequestObj ResObj)
        {
            
            string strStat = "";
            bool isMismatchName = false;
            bool isDuplicateName = false;
            bool isCompleteOrCancel = false;

            CommonLib.Language CommonLanguage = CommonLib.Language.GetInstance();

            // Precedence groups this as (ACK or TS_MSG) with a register subcommand, or a rename
            // reply with code 521, or an update-info ACK with code 521. Any non-success code then
            // marks the reply for resending, but only while isDiscard is false. This method sets
            // isDiscard after it resends.
            if ((ResObj.m_nCommand == REQ_TYPE.CMD_REGISTER_ACK || ResObj.m_nCommand == REQ_TYPE.CMD_TS_MSG) &&
                (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_REQ_REGISTER || ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_REGISTER) ||

                ResObj.m_nCommand == REQ_TYPE.CMD_CHANGE_USE_DEVICE_NAME && ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_CHANGE_USE_DEVICE_NAME && (int)ResObj.m_nResCode == 521 ||

                ResObj.m_nCommand == REQ_TYPE.CMD_REGISTER_ACK &&
                ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_UPDATE_DEVICE_INFO && (int)ResObj.m_nResCode == 521

                )
            {
                if (ResObj.m_nResCode != RES_CODE.NoError && !isDiscard)   // A SET HAS BEEN SAVED, BUT SOME ERROR(S) OR WARNING(S) OCCURED DURING REGISTRATION
                    isCompleteOrCancel = true;
            }


            // The register subcommands match here under any command, while the other cases need a
            // specific command. Replies outside this set skip the dialogs and can only reach the
            // resend step below.
            if ((ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_REQ_REGISTER || ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_REGISTER) ||
                (ResObj.m_nCommand == REQ_TYPE.CMD_REGISTER_ACK && ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_UPDATE_DEVICE_INFO) ||
                (ResObj.m_nCommand == REQ_TYPE.CMD_REGISTER_ACK && (int)ResObj.m_nSubCommand == 8204) ||
                (ResObj.m_nCommand == REQ_TYPE.CMD_CHANGE_USE_DEVICE_NAME && ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_CHANGE_USE_DEVICE_NAME) ||
                (ResObj.m_nCommand == REQ_TYPE.CMD_TS_MSG && ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_REGISTER_ENHCAMERA)||
                (ResObj.m_nCommand == REQ_TYPE.CMD_TS_MSG && ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_UPDATE_ENHCAMERA)
                )
            {
                switch (ResObj.m_nResCode)
                {
                    case RES_CODE.NoError:
                        strStat = CommonLanguage.GetText("IDS_CMS_CONNECT_SUCCEED");
                        break;
                    case RES_CODE.ERR_DUPLICATE_DEVICENAME:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_DEVICE");
                        isDuplicateName = true;
                        break;
                    case RES_CODE.ERR_DUPLICATE_ADDRESS:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_ADDRESS");
                        break;
                    case RES_CODE.ERR_DUPLICATE_MAC:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_MAC");
                        break;
                    case RES_CODE.ERR_WRONG_USER:
                        strStat = CommonLanguage.GetText("IDS_CMS_POP_NOTMATCH_PW");
                        break;
                    case RES_CODE.ERR_USER_CONFIRM_FAIL:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_CONFIRM_ID");
                        break;
                    case RES_CODE.ERR_NETWORK_FAIL:
                        // A network failure blocks while the main dispatcher runs a 10 ms sleep,
                        // then leaves with no dialog and no resend.
                        mainThreadDispatcher.Invoke(new Action(() =>
                        {
                            Thread.Sleep(10);
                        }));
                        return;
                    case RES_CODE.ERR_NO_RIGHT:
                    case RES_CODE.ERR_ACCESS_DENIED:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_ERR_PERMISSION");
                        break;
                    // For the enhanced-camera replies, the duplicate notice is appended and the
                    // reply is marked for resending as a register request. For any other reply,
                    // the mark from the first check is cleared, so only the dialog appears.
                    case RES_CODE.ERR_MODEL_MISMATCH:
                        strStat = CommonLanguage.GetText("IDS_CMS_MODEL_MISMATCH");
                        if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_REGISTER_ENHCAMERA || ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CMD_RES_UPDATE_ENHCAMERA)
                        {
                            strStat += "\n" + CommonLanguage.GetText("IDS_CMS_NOTI_DUPLICATED_DEVICE2");
                            isMismatchName = true;
                        }
                        else
                            isCompleteOrCancel = false;
                        break;
                    case RES_CODE.ERR_DATABASE_FAIL:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_ERR_NETWORK");
                        break;
                    case RES_CODE.ERR_SYSTEM_BUSY:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;
                    case RES_CODE.ERR_MALLOC_FAIL:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;
                    case RES_CODE.ERR_8CHLIMIT_FULL:
                        strStat = CommonLanguage.GetText("IDS_CMS_LOGIN_USER_FULL");
                        break;
                    case RES_CODE.ERR_NO_RES:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_NO_RES");
                        break;
                    case RES_CODE.ERR_NO_ACTIVE_DBSERVER:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION")+" - "+ CommonLanguage.GetText("IDS_CMS_SERVER");
                        break;
                    case RES_CODE.ERR_DUPLICATE_HTTPORT:
                        strStat = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                        break;
                    case RES_CODE.ERR_INVALID_RANGE:
                        strStat = CommonLanguage.GetText("IDS_CMS_INVALID_RANGE");
                        break;
                    case RES_CODE.ERR_MACADDRES_FAIL:
                        strStat = CommonLanguage.GetText("IDS_CMS_ERR_MAC");
                        break;
                    case RES_CODE.ERR_MISMATCH_UUID_MAC:
                        strStat = CommonLanguage.GetText("IDS_CMS_NOTI_DUPLICATED_DEVICE1");
                        break;
                    case RES_CODE.ERR_LOGIN_FAIL:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_ERR_LOGIN");
                        break;
                    case RES_CODE.ERR_VERSION_INCOMPATIBLE:
                        strStat = CommonLanguage.GetText("IDS_CMS_ERR_VERSION_INCOMPATIBLE");
                        break;
                    case RES_CODE.ERR_DDNS_FAIL:
                        strStat = CommonLanguage.GetText("IDS_CMS_ERR_DDNS");
                        break;
                    case RES_CODE.ERR_LOGIN_TIME_MISMATCH:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        LogManager.OutputDebugString(4, this, "Res ERR_LOGIN_TIME_MISMATCH", SUB_LOG_TYPE.NONE);
                        break;
                    case RES_CODE.ERR_LOGIN_3TIMES:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_LOGIN_3TIMES");
                        break;
                    case RES_CODE.ERR_ANOTHER_MG:
                        strStat = CommonLanguage.GetText("IDS_CMS_ANOTHER_MG");
                        break;
                    case RES_CODE.ERR_NOT_SUPPORT_PROTOCOL:
                        strStat = CommonLanguage.GetText("IDS_CMS_NOTSUPPORT_PROTOCOL");
                        break;
                    // An unknown result is only logged, with no dialog and no resend.
                    case RES_CODE.ERR_UNKNOWN:
                        LogManager.OutputDebugString(4, this, "Res ERR_UNKNOWN", SUB_LOG_TYPE.NONE);
                        return;
                    // The enum's ToString is appended directly after the failure text, so an
                    // undefined code appears as its number.
                    default:
                        strStat = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + ResObj.m_nResCode.ToString();
                        break;
                }
                // A plain warning is shown unless the reply was marked for resending. Model
                // mismatch and duplicate name always take this path, so only the remaining marked
                // codes reach the two-button handling below.
                if (!isCompleteOrCancel || ResObj.m_nResCode == RES_CODE.ERR_MODEL_MISMATCH || ResObj.m_nResCode == RES_CODE.ERR_DUPLICATE_DEVICENAME)
                {
                    //a set has been reset by itself since the set has been saved and some error(s) or warning ocurred while saving
                    // ex. ERR_MEDIA_SERVER | ERR_MODEL | NO_RES | NOT_USE_CHANNEL
                    OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                    oneVm.Message = strStat;
                    oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneVm);
                }
                else
                {
                    // The handling depends on the selected unit's type and checks the returned
                    // unit against configMan before offering a change. A selected unit that is
                    // neither Recorder nor Camera gets no dialog here and falls through to the
                    // resend step.
                    if (ResObj.m_nResCode == RES_CODE.ERR_MISMATCH_UUID_MAC)
                    {
                        if (SelectedUnit.UnitType == typeof(Recorder))
                        {
                            // The first data element must match the selected unit's type. If it
                            // does not, a dialog names the actual type and the method returns
                            // before any cast.
                            if(!(ResObj.m_lstData[0] is Recorder))
                            {
                                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                                strStat = strStat + "\n" + string.Format("Response m_lstData[0] is not Recorder - type error {0}", ResObj.m_lstData[0].GetType() );
                                oneVm.Message = strStat;
                                oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, oneVm);
                                return;
                            }

                            bool isDup = configMan.IsDuplicatedDevice((Recorder)ResObj.m_lstData[0]);

                            if (isDup)
                            {
                                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                                strStat = strStat + "\n" + CommonLanguage.GetText("IDS_CMS_NOTI_DUPLICATED_DEVICE2");
                                oneVm.Message = strStat;
                                oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, oneVm);
                            }
                            else
                            {
                                // Confirming sends the returned recorder with the enhanced-camera
                                // register subcommand and returns, which skips the resend step.
                                // Declining falls through to the resend step.
                                TwoBtnMessageViewModel twoVm = new TwoBtnMessageViewModel();
                                strStat += CommonLanguage.GetText("IDS_CMS_NOTI_CHANGE_DEVICE1");

                                strStat = strStat + "\n" + CommonLanguage.GetText("IDS_CMS_NOTI_CHANGE_DEVICE2");

                                twoVm.Message = strStat;
                                twoVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                if (dialog.ShowDialog(this, twoVm).Value)
                                {
                                    configMan.RequestCall(REQ_TYPE.CMD_TS_MSG, SUB_REQ_TYPE.SUB_CMD_RES_REGISTER_ENHCAMERA, new System.Collections.Generic.List<CommonLib.BaseObj>() { ResObj.m_lstData[0] });
                                    return;
                                }
                            }
                        }
                        else if (SelectedUnit.UnitType == typeof(Camera))
                        {
                            if(!(ResObj.m_lstData[0] is Camera))
                            {
                                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                                strStat = strStat + "\n" + string.Format("Response m_lstData[0] is not Camera - type error {0}", ResObj.m_lstData[0].GetType() );
                                oneVm.Message = strStat;
                                oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, oneVm);
                                return;
                            }

                            // For a duplicate camera, a TS_MSG reply shows the notice and
                            // continues to the resend step. Any other command shows the plain
                            // duplicate text and returns.
                            bool isDup = configMan.IsDuplicatedCamera((Camera)ResObj.m_lstData[0]);

                            if (isDup)
                            {
                                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                                if (ResObj.m_nCommand == REQ_TYPE.CMD_TS_MSG)
                                {
                                    strStat = strStat + "\n" + CommonLanguage.GetText("IDS_CMS_NOTI_DUPLICATED_DEVICE2");
                                    oneVm.Message = strStat;
                                    oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                    dialog.ShowDialog(this, oneVm);
                                }
                                else
                                {
                                    strStat = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_DEVICE");
                                    oneVm.Message = strStat;
                                    oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                    dialog.ShowDialog(this, oneVm);
                                    return;
                                }
                            }
                            else
                            {
                                // Confirming sends the returned camera as an enhanced-camera
                                // update and returns. Declining falls through to the resend step.
                                TwoBtnMessageViewModel twoVm = new TwoBtnMessageViewModel();
                                strStat += CommonLanguage.GetText("IDS_CMS_NOTI_CHANGE_DEVICE1");

                                strStat = strStat + "\n" + CommonLanguage.GetText("IDS_CMS_NOTI_CHANGE_DEVICE2");

                                twoVm.Message = strStat;
                                twoVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                if (dialog.ShowDialog(this, twoVm).Value)
                                {
                                    configMan.RequestCall(REQ_TYPE.CMD_TS_MSG, SUB_REQ_TYPE.SUB_CMD_RES_UPDATE_ENHCAMERA, new System.Collections.Generic.List<CommonLib.BaseObj>() { ResObj.m_lstData[0] });
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For other marked codes, confirming "continue" returns with nothing sent,
                        // and declining goes on to resend the pending request. For example, a
                        // TS_MSG register reply with ERR_WRONG_USER, declined, resends
                        // ReqDeviceInfo or ReqCameraInfo with the same command and subcommand.
                        TwoBtnMessageViewModel twoVm = new TwoBtnMessageViewModel();
                        strStat = strStat + "\n" + CommonLanguage.GetText("IDS_CMS_POP_CONTINUOUSLY_CONNECT");
                        strStat = strStat + "\n" + CommonLanguage.GetText("IDS_CMS_MSG_CONTINUE");
                        twoVm.Message = strStat;
                        twoVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                        if (dialog.ShowDialog(this, twoVm).Value)
                        {
                            return;
                        }
                    }
                }
            }


            // The resend needs the duplicate-name flag to be clear and one of the other flags to
            // be set. SelectedUnit is read without a null check, so a selection is assumed here.
            if (! isDuplicateName && (isCompleteOrCancel || isMismatchName))
            {
                if (SelectedUnit.UnitType == typeof(Recorder))
                {
                    // A disabled or disconnected pending request is re-enabled before it is sent
                    // again.
                    if (ReqDeviceInfo.Disable || ReqDeviceInfo.Status == ENTITY_STATUS.DISCONNECTED)
                        ReqDeviceInfo.Disable = false;

                    // A name mismatch re-registers with SUB_CMD_REQ_REGISTER. Otherwise the
                    // reply's own command and subcommand are reused. The camera branch uses
                    // SUB_CMD_RES_REGISTER for the mismatch case instead.
                    if (isMismatchName)
                        configMan.RequestCall(ResObj.m_nCommand, SUB_REQ_TYPE.SUB_CMD_REQ_REGISTER, new List<CommonLib.BaseObj> { ReqDeviceInfo });

                    else if (isCompleteOrCancel)
                        configMan.RequestCall(ResObj.m_nCommand, ResObj.m_nSubCommand, new List<CommonLib.BaseObj> { ReqDeviceInfo });

                    // The selection switches to the pending request only when the UIDs match, so a
                    // selection that moved to another unit is left alone.
                    if (SelectedUnit.UID == ReqDeviceInfo.Uuid)
                        SelectedUnit = new UnitModel(ReqDeviceInfo);
                }
                else
                {
                    if (ReqCameraInfo.Disable || ReqCameraInfo.Status == ENTITY_STATUS.DISCONNECTED)
                        ReqCameraInfo.Disable = false;

                    if (isMismatchName)
                        configMan.RequestCall(ResObj.m_nCommand, SUB_REQ_TYPE.SUB_CMD_RES_REGISTER, new List<CommonLib.BaseObj> { ReqCameraInfo });

                    else if (isCompleteOrCancel)
                        configMan.RequestCall(ResObj.m_nCommand, ResObj.m_nSubCommand, new List<CommonLib.BaseObj> { ReqCameraInfo });

                    if (SelectedUnit.UID == ReqCameraInfo.Uuid)
                        SelectedUnit = new UnitModel(ReqCameraInfo);
                }

                // From here on, the first check in this method no longer marks failed
                // registrations for resending while isDiscard stays true.
                isDiscard = true;
            }
        }

        /// <summary>
        /// Recomputes the display name of every device in Devices, then reapplies the rename
        /// permission. A non-null selection gets back the original name without IP, so an unsaved
        /// edit is replaced.
        /// </summary>
        private void OnChangeUseDeviceNameOption(Message obj)
        {
            for (int i = 0; i < Devices.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName((UnitModel)Devices[i]);
            }

            DetermineNameCanBeChangedOrNot();

            // Both the selection and its original must be present, or the name is left as the
            // refresh set it.
            if (SelectedUnit != null && OriginalSelectedUnit != null)
                SelectedUnit.NameWithoutIP = OriginalSelectedUnit.NameWithoutIP;
        }

        /// <summary>
        /// Without a selection, renaming is off. When the device-name option is on, recorders and
        /// cameras take their names from the device and cannot be renamed, while other unit types
        /// can. When the option is off, every unit can be renamed.
        /// </summary>
        private void DetermineNameCanBeChangedOrNot()
        {
            if (selectedUnit == null)
                IsCanChangeName = false;
            else if (App.GetUseDeviceName())
            {
                if (selectedUnit.UnitType == typeof(Recorder) ||
                    selectedUnit.UnitType == typeof(Camera))
                    IsCanChangeName = false;
                else
                    IsCanChangeName = true;
            }
            else
            {
                IsCanChangeName = true;
            }
        }

        /// <summary>
        /// Asks the user to confirm moving to another media gateway and sends the choice back
        /// through the messenger as true or false.
        /// </summary>
        private void ReqCheckPopChangeMediaGateway(Message message)
        {
            TwoBtnMessageViewModel twoVm = new TwoBtnMessageViewModel();
            twoVm.Message = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_MOVE_OTHER_MG");
            twoVm.MessageType = IMAGE_TYPE.WARNING_ICON;

            if (!dialog.ShowDialog(this, twoVm).Value)
            {
                messenger.ResCheckPopChangeMediaGateway(false);
            } else {
                messenger.ResCheckPopChangeMediaGateway(true);
            }
        }

        /// <summary>
        /// The payload must be a ChangeMediagatewayInfo. It is sent as the only item of a
        /// CHANGE_MG_INFO request, and the loading state is switched on until a later message
        /// clears it.
        /// </summary>
        private void RequestChangeMediaGateway(Message message)
        {
            CommonLib.Control.ChangeMediagatewayInfo changeMgInfo = (CommonLib.Control.ChangeMediagatewayInfo) message.Payload;
            this.configMan.RequestCall(REQ_TYPE.CHANGE_MG_INFO, SUB_REQ_TYPE.NONE, new List<BaseObj> { changeMgInfo });
            messenger.DoLoading(true);
        }
    
        private void ResChangeMGInfo(Message message) { }

        /// <summary>
        /// Only acts when the selected view model's unit is a MediaGatewayModel with a BaseUnit.
        /// Any other selection ignores the DDNS result.
        /// </summary>
        private void EvtDDNSTest(Message message)
        {
            if (SelectedViewModel.SelectedUnit != null && SelectedViewModel.SelectedUnit.BaseUnit != null &&
                SelectedViewModel.SelectedUnit as MediaGatewayModel != null)
            {
                CommonLib.Control.DdnsTest result = (CommonLib.Control.DdnsTest)message.Payload;
                if (((MediaGatewayModel)SelectedViewModel.SelectedUnit).IsCheckedDDNS == false) //DDNS check false로만 바꾼다.
                {
                    ((MediaGatewayModel)SelectedViewModel.SelectedUnit).DDNSStatus = "";
                    return;
                }

                // The DDNSStatus string shown to the user reflects only the reply's m_bStatus: the
                // succeed text when it is true, the failure text when it is false.
                if (result.m_bStatus)
                {
                    ((MediaGatewayModel)SelectedViewModel.SelectedUnit).DDNSStatus = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_SUCCEED");
                }
                else
                {
                    ((MediaGatewayModel)SelectedViewModel.SelectedUnit).DDNSStatus = (string)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_FAILURE");
                }
            }
        }
        #endregion
    }
}
