/*
 * Handles four actions of the device registration screen: starting the automatic device search for
 * a selected MediaGateway or MediaServer, deleting the selected devices, asking the server to
 * restart a unit, and exposing the setup command. Each action reads the current selection
 * (selectedUnit/SelectedUnit and SelectedUnits). When the selection does not fit, it shows a
 * one-button warning dialog. Otherwise it passes the work to configMan.RequestCall or to the
 * shared DeviceAutoRegisterViewModel singleton. Deletion maps the type of the first selected unit
 * to a request subtype, confirms with a two-button dialog, and then sends one request for the
 * whole selection; cameras are instead sent one request each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.Control.NVR;
using CommonLib.VideoDevice;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using ConfigurationManager.Infrastructure.Localization;
using System.Windows.Controls;
using ConfigurationManager.Interface;
using LogLib;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// MediaServer NVR 설정을 하기 위한 ViewModel class
    /// </summary>
    public partial class DeviceRegistrationViewModel : ConfigViewModel
    {
        /// <summary>
        /// 장비 자동등록 기능 자동 검색 시작, 창 Open
        /// </summary>
        /// <param name="targetUI"></param>
        private void PopAddAutoRegisterDeviceExecute(UIElement targetUI)
        {
            // targetUI is expected to be the auto-register CheckBox, because the rejection
            // branches cast it to CheckBox to uncheck it.
            if (targetUI == null)
                return;
            
            // With nothing selected, the toggle is reset so it does not stay checked while no
            // search runs, and a warning is shown.
            if (this.selectedUnit == null)
            {
                // MediaGateway, MediaServer를 선택해야 할 때 자동등록버튼 체크 풀림.
                ((CheckBox)targetUI).IsChecked = false;
                
                OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT").ToString();
                msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, msg);
            }
            else if (this.selectedUnit.UnitType == typeof(MediaGateway))
            {
                // MessengerMan에 있는 OnResponse 이벤트 리스너를 일시적으로 제거한다.
                messenger.Messenger.DeRegister("OnResponse", new Action<Message>(OnResponse));
                
                // The singleton is reused between openings, so each value it reads is reset here:
                // Units shares this view's device list, IsMS false marks a MediaGateway search,
                // and SelectedMG receives the selected unit.
                this.DeviceAutoRegisterViewModel = DeviceAutoRegisterViewModel.Instance;
                this.DeviceAutoRegisterViewModel.Units = this.Devices;
                this.DeviceAutoRegisterViewModel.IsMS = false;
                this.DeviceAutoRegisterViewModel.SelectedMG = this.SelectedUnit;
                this.DeviceAutoRegisterViewModel.IsNIVDB = false;
                this.DeviceAutoRegisterViewModel.IsEnabledRegisterBtn = true;
                // Device info is initialised and the previous ConnectDevices list is emptied
                // before StartService, so the new search starts without results from an earlier
                // one.
                this.DeviceAutoRegisterViewModel.InitDeviceInfo();
                this.DeviceAutoRegisterViewModel.ConnectDevices.Clear();
                this.DeviceAutoRegisterViewModel.StartService();
            }
            else if (this.selectedUnit.UnitType == typeof(Recorder)
                     && ((Recorder) selectedUnit.Unit).RecorderType == RECORDER_TYPE.MEDIA_SERVER)
            {
                // MessengerMan에 있는 OnResponse 이벤트 리스너를 일시적으로 제거한다.
                messenger.Messenger.DeRegister("OnResponse", new Action<Message>(OnResponse));
                
                // This is the same setup as the MediaGateway branch but with IsMS true. Only a
                // Recorder whose RecorderType is MEDIA_SERVER reaches here; other recorder types
                // fall through to the final else.
                this.DeviceAutoRegisterViewModel = DeviceAutoRegisterViewModel.Instance;
                this.DeviceAutoRegisterViewModel.Units = this.Devices;
                this.DeviceAutoRegisterViewModel.IsMS = true;
                this.DeviceAutoRegisterViewModel.SelectedMG = this.SelectedUnit;
                this.DeviceAutoRegisterViewModel.IsNIVDB = false;
                this.DeviceAutoRegisterViewModel.IsEnabledRegisterBtn = true;
                this.DeviceAutoRegisterViewModel.InitDeviceInfo();
                this.DeviceAutoRegisterViewModel.ConnectDevices.Clear();
                this.DeviceAutoRegisterViewModel.StartService();

                // Only the MediaServer branch disables the view's WinForms control. The view is
                // found from this view model through the dialog service.
                var view = this.dialog.GetViewFromViewModel(this) as DeviceRegistrationView;
                view.DisableWinformControl();
            }
            else
            {
                // MediaGateway, MediaServer를 선택해야 할 때 자동등록버튼 체크 풀림.
                ((CheckBox)targetUI).IsChecked = false;
                
                // Any other unit type, such as a Recorder that is not a MediaServer, is rejected
                // with a message asking for a MediaGateway, and the toggle is unchecked.
                OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_MEDIAGATEWAY").ToString();
                msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, msg);
            }
            
        }

        /// <summary>
        /// 장비를 삭제하는 커맨드 프로퍼티(MG/NVR/CAMERA/TS)
        /// </summary>
        public ICommand DeleteCommand
        {
            // A new RelayCommand bound to DeleteExecute is built on every read of the property.
            get { return new RelayCommand(DeleteExecute); }
        }

        private void DeleteExecute()
        {
            // Both the single selection and the multi-selection must exist. The type check below
            // looks only at the first entry of selectedUnits, so a mixed selection is handled as
            // the type of its first item.
            if(SelectedUnit == null || SelectedUnits.Count <= 0)
            {
                OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DELETE_MEDIAGATEWAY_DEVICE").ToString();
                msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, msg);
                return;
            }

            SUB_REQ_TYPE msgType;
            // The mapping is MediaGateway to MG_DEL, TransactionServer to TS_DEL, Recorder to
            // NVR_MOD, Camera to CAMERA_MOD, and anything else to NONE. Recorders and cameras are
            // therefore sent with the _MOD subtypes.
            if (this.selectedUnits[0].UnitType == typeof(MediaGateway))
            {
                msgType = SUB_REQ_TYPE.MG_DEL;
            }
            else if(this.selectedUnits[0].UnitType == typeof(TransactionServer))
            {
                msgType = SUB_REQ_TYPE.TS_DEL;
            }
            else if (this.selectedUnits[0].UnitType == typeof(Recorder))
            {
                msgType = SUB_REQ_TYPE.NVR_MOD;
            }
            else if (this.selectedUnits[0].UnitType == typeof(Camera))
            {
                msgType = SUB_REQ_TYPE.CAMERA_MOD;
            }
            else
            {
                msgType = SUB_REQ_TYPE.NONE;
            }


            switch (msgType)
            {
                case SUB_REQ_TYPE.MG_DEL:
                    {
                        TwoBtnMessageViewModel msg = new TwoBtnMessageViewModel();
                        msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_DELETE_MEDIAGATEWAY").ToString()
                                          + "\n"
                                          + TranslationManager.Instance.Translate("IDS_CMS_MSG_CONTINUE").ToString();
                        msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                        // A false dialog result cancels the whole delete before any request is
                        // sent.
                        if (this.dialog.ShowDialog(this, msg).Value == false)
                        {
                            return;
                        }

                        // Before the gateway request, the Recorder children of
                        // OriginalSelectedUnit (not of the current selection) are sent as one
                        // NVR_MOD request. For example, a gateway with two recorders and one
                        // camera child yields a list of the two recorders. MG_DEL for the
                        // selection follows after the switch.
                        List<BaseObj> msList = new List<BaseObj>();
                        for (int i = 0; i < OriginalSelectedUnit.Children.Count; i++)
                        {
                            if (OriginalSelectedUnit.Children[i].UnitType == typeof(Recorder))
                                msList.Add(OriginalSelectedUnit.Children[i].Unit);
                        }
                        configMan.RequestCall(REQ_TYPE.DEV, SUB_REQ_TYPE.NVR_MOD, msList);
                    }
                    break;
                
                // TransactionServer deletion follows the gateway steps: confirm, send NVR_MOD for
                // the Recorder children of OriginalSelectedUnit, then send TS_DEL for the
                // selection after the switch.
                case SUB_REQ_TYPE.TS_DEL:
                    {
                        TwoBtnMessageViewModel msg = new TwoBtnMessageViewModel();
                        msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_DELETE_MEDIAGATEWAY").ToString()
                                          + "\n"
                                          + TranslationManager.Instance.Translate("IDS_CMS_MSG_CONTINUE").ToString();
                        msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                        if (this.dialog.ShowDialog(this, msg).Value == false)
                        {
                            return;
                        }

                        List<BaseObj> msList = new List<BaseObj>();
                        for (int i = 0; i < OriginalSelectedUnit.Children.Count; i++)
                        {
                            if (OriginalSelectedUnit.Children[i].UnitType == typeof(Recorder))
                                msList.Add(OriginalSelectedUnit.Children[i].Unit);
                        }
                        configMan.RequestCall(REQ_TYPE.DEV, SUB_REQ_TYPE.NVR_MOD, msList);
                    }
                    
                    break;

                case SUB_REQ_TYPE.NVR_MOD:
                    {
                        // A recorder whose parent is a TransactionServer is refused with a
                        // warning, and nothing is sent.
                        if (this.SelectedUnit.IsParentTransactionServer)
                        {
                            var onemsg = new OneBtnMessageViewModel();
                            onemsg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DELETE_MEDIAGATEWAY_DEVICE").ToString();
                            onemsg.MessageType = IMAGE_TYPE.WARNING_ICON;
                            this.dialog.ShowDialog(this, onemsg);
                            return;
                        }
                        // After confirmation this case only breaks, so the NVR_MOD request for all
                        // selected units is sent by the shared code after the switch.
                        TwoBtnMessageViewModel msg = new TwoBtnMessageViewModel();
                        msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE").ToString();
                        msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                        if (this.dialog.ShowDialog(this, msg).Value == false)
                        {
                            return;
                        }
                    }
                    break;

                case SUB_REQ_TYPE.CAMERA_MOD:
                    {
                        // MediaServer에 추가된 카메라가 아닌 경우
                        if (!((CameraConnectionInfoViewModel)this.SelectedViewModel).IsParentMediaServer)
                        {
                            var onemsg = new OneBtnMessageViewModel();
                            onemsg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DELETE_MEDIAGATEWAY_DEVICE").ToString();
                            onemsg.MessageType = IMAGE_TYPE.WARNING_ICON;
                            this.dialog.ShowDialog(this, onemsg);
                            return;
                        }

                        // The parent MediaServer is found by the ParentUuid of the camera view
                        // model's selected unit, and it must be connected before any delete is
                        // sent.
                        var msUnit = configMan.GetUnitWithUID(((CameraConnectionInfoViewModel)this.SelectedViewModel).SelectedUnit.ParentUuid) as Recorder;
                        // Status is treated as bit flags. Only the CONNECTED bit is masked and
                        // compared, so other bits set alongside it do not matter; if that bit is
                        // clear, a disconnect warning is shown and nothing is sent.
                        if (((long)msUnit.Status & (long)ENTITY_STATUS.CONNECTED) != (long)ENTITY_STATUS.CONNECTED)
                        {
                            var onemsg = new OneBtnMessageViewModel();
                            onemsg.Message = TranslationManager.Instance.Translate("IDS_CMS_LOG_DISCONNECT").ToString();
                            onemsg.MessageType = IMAGE_TYPE.WARNING_ICON;
                            this.dialog.ShowDialog(this, onemsg);
                            return;
                        }

                        TwoBtnMessageViewModel msg = new TwoBtnMessageViewModel();
                        msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DELETE").ToString();
                        msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                        // IsMSCamera is set on the dialog model, and after the dialog closes its
                        // IsCheckedDelRecordFile value is applied to every selected camera.
                        msg.IsMSCamera = true;

                        if (this.dialog.ShowDialog(this, msg).Value == false)
                        {
                            return;
                        }

                        // Each camera gets its own CAMERA_MOD request carrying a DELETE_RECORD
                        // entry in m_lstTempParam, set to "True" or "False" from the checkbox. The
                        // return after the loop skips the shared request below.
                        foreach (var unit in SelectedUnits)
                        {
                            ((Camera)unit.Unit).m_lstTempParam.Add("DELETE_RECORD", msg.IsCheckedDelRecordFile.ToString());

                            configMan.RequestCall(REQ_TYPE.DEV, msgType, new List<BaseObj>() { unit.Unit });
                        }

                        return;
                    }
                case SUB_REQ_TYPE.NONE:
                    {
                        // An unrecognised unit type reaches NONE and is refused without any
                        // request.
                        var msg = new OneBtnMessageViewModel();
                        msg.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DELETE_MEDIAGATEWAY_DEVICE").ToString();
                        msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                        this.dialog.ShowDialog(this, msg);
                        return;
                    }

            }

            // Only MG_DEL, TS_DEL and NVR_MOD reach this point. All selected units go out in a
            // single request with that subtype, after a debug log of the type and count.
            List<BaseObj> list = new List<BaseObj>();
            foreach (var unit in SelectedUnits)
            {
                list.Add(unit.Unit);
            }
            LogManager.OutputDebugString(4, this, "장비 삭제 요청 log. 장비 타입: " + msgType + "장비대수: " + list.Count, SUB_LOG_TYPE.None);
            configMan.RequestCall(REQ_TYPE.DEV, msgType, list);

        }
        /// <summary>
        /// MediaGateway, MediaServer, Camera 원격 reset 서버로 요청하는 커맨드 프로퍼티
        /// </summary>
        public ICommand RemoteRestartCommand
        {
            get
            {
                // Like DeleteCommand, each read returns a fresh RelayCommand.
                return new RelayCommand(RemoteRestartExecute);
            }
        }

        /// <summary>
        /// MediaGateway, MediaServer, Camera 원격 reset 서버로 요청하는 함수   
        /// </summary>
        private void RemoteRestartExecute()
        {
            if (SelectedUnit == null)
                return;
            // The POWER request carries only a PowerCtrl holding the selected unit's UID and its
            // parent's UUID. No confirmation is asked, and only SelectedUnit is used, not the
            // multi-selection.
            PowerCtrl pwrCtrl = new PowerCtrl();
            pwrCtrl.ParentUuid = SelectedUnit.ParentUuid;
            pwrCtrl.Uuid = SelectedUnit.UID;
            configMan.RequestCall(REQ_TYPE.POWER, SUB_REQ_TYPE.NONE, new List<BaseObj>() { pwrCtrl });
        }

        /// <summary>
        /// 장비 환경 설정 view를 보여줄 수 있는 커맨드 프로퍼티       
        /// </summary>
        public ICommand PopDeviceSetupCommand
        {
            get
            {
                // Each read returns a new RelayCommand bound to PopDeviceSetupExecute.
                return new RelayCommand(PopDeviceSetupExecute);
            }
        }
    }
}
