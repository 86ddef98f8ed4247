/*
 * Drives a camera configuration screen: the user picks a camera from a site tree, then lists,
 * moves to, saves and deletes its PTZ presets. The same screen also opens preset groups, draws
 * screen masks, nudges focus and zoom, and edits image settings such as backlight/WDR, day/night
 * and P-Iris. The work is asynchronous: each action sends a request through configMan.RequestCall,
 * and the reply comes back as a messenger message handled by a method registered in StartService.
 * The usual chain is AfterSelectedUnit, then the image option replies, then ResGetTileStatus
 * records the fisheye dewarp state and calls GetCameraPresetList, and finally ResCameraPresetList
 * builds the list. Most preset code shares the isSelectedCameraHasHomePosition flag, which decides
 * whether a combo index equals the device preset number or sits one below it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.ServiceProcess;
using System.Windows.Threading;
using System.Diagnostics;
using System.Threading;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using Microsoft.Practices.Unity;

using LogLib;
using CommonLib;
using CommonLib.Control;
using CommonLib.Message;
using CommonLib.Channels;
using CommonLib.Utility;
using CommonLib.Channels.Entities;

using DllSystemMan.CoreController;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
	public class PresetViewModel : ConfigViewModel
	{
		#region # Singleton
		private readonly Dispatcher mainThreadDispatcher;
		/// <summary>
		/// Created on first access to Instance; because the constructor is private, Instance is the
		/// only way to obtain the view model.
		/// </summary>
		private static PresetViewModel instance;
		public static PresetViewModel Instance
		{
			get { if (instance == null) instance = new PresetViewModel(); return instance; }
		}
        #endregion

        /// <summary>
        /// Resolved from the application container once, in the constructor, and used for every
        /// outgoing request.
        /// </summary>
        private IConfigurationMan configMan;
		private IMessengerService messenger;
        private IDialogService dialog;

		/// <summary>
		/// The find window and its view model are created by FindObjectExcute; StopService closes
		/// the window and disposes the view model.
		/// </summary>
		private FindObjectViewModel findViewModel = null;
		private System.Windows.Window findDialog = null;

		#region # properties & fields

		/// <summary>
		/// Its SelectedUnit is the source from which AfterSelectedUnit, GetCameraPresetList and
		/// IsEnabledMaskMode read the chosen unit.
		/// </summary>
		protected AssignmentSiteViewModel assignmentSiteViewModel;

		private CameraModel selectedCamera;
		/// <summary>
		/// Holds the preset list currently shown. AfterSelectedUnit swaps in an empty list and
		/// ResCameraPresetList replaces it with the device's list.
		/// </summary>
		private PtzCtrlModel selectedCameraptzCtrl = null;
		/// <summary>
		/// True when the shown list starts with an index-0 home position entry. Then combo index i
		/// means device preset i; when false it means device preset i + 1.
		/// </summary>
		private bool isSelectedCameraHasHomePosition = false;
		private PtzCtrlModel.ListItemModel selectedPresetItem = null;
		private int selectedPresetIndex;
		private string selectedPresetName;
		private bool isEnabledPreset = false;
		private bool isEnabledPresetGroup = false;
		private PresetGroupViewModel presetGroupViewModel;
		private bool isMaskMode = false;

		private bool isEnabledFocus = false;
		/// <summary>
		/// Speed choice for the focus and zoom buttons: 0 gives a step of 100, 1 gives 10, and any
		/// other value, including the initial -1, gives 1.
		/// </summary>
		private int selectedFocusValueIdx = -1;

		private bool isEnabledSimpleFocus = false;
		private int selectedZoomValueIdx = -1;
		private bool isEnabledPIrisValue = false;
		private int pIrisValue = 1;
		/// <summary>
		/// Each entry is later passed to Enum.Parse for IMAGE_CAMERA_COMPENSATION_MODE, so every
		/// string must be a name that enum accepts.
		/// </summary>
		public List<string> lstWDRMode = new List<string>();
		private bool isEnabledWDRMode = false;
		/// <summary>
		/// -1 means nothing is selected. The same holds for the other selected index fields in this
		/// group.
		/// </summary>
		private int selectedWDRModeIdx = -1;
		private bool isEnabledWDRLevel = false;
		private int selectedWDRLevelIdx = -1;
        public List<string> lstDayNightMode = new List<string>();
        private bool isEnabledDayNightMode = false;
		private int selectedDayNightModeIdx = -1;
		private bool isEnabledZoom = false;

		/// <summary>
		/// Counts NOT_READY replies for the current camera. AfterSelectedUnit resets it to 0, which
		/// allows exactly one delayed retry per selection.
		/// </summary>
		private int CntPTZNotReady = 0;
		/// <summary>
		/// Taken from the last tile status. Together with an EPTZ or MULTISENSOR_PTZ sub type, it
		/// switches preset handling to ERPTZ pan/tilt/zoom positions.
		/// </summary>
		private bool FisheyeDewarpOn = false;

		#endregion

		private PresetViewModel()
		{
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            assignmentSiteViewModel = new AssignmentSiteViewModel(messenger, false);
			// Gives the tree view model a reference back to this screen.
			assignmentSiteViewModel.baseViewModel = this;
		}

		public override void StartService()
		{
			// Every handler must be registered before requests go out; otherwise replies that
			// arrive earlier are not handled here.
			messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
			// 카메라 프리셋 목록
			messenger.Messenger.Register<Message>("ResCameraPresetList", ResCameraPresetList);
			messenger.Messenger.Register<Message>("AfterSelectedUnitFromAssignSiteTree", AfterSelectedUnit);
			messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
			messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);			
			messenger.Messenger.Register<Message>("ResXScreenMaskSettings", ResXScreenMaskSettings);
			messenger.Messenger.Register<Message>("ResImageSettings", ResImageSettings);
			messenger.Messenger.Register<Message>("ResGetTileStatus", ResGetTileStatus);
			messenger.Messenger.Register<Message>("RequestPIris", RequestPIris);
			// Sends an MANAGE_PTZ/CAMERA_RESOLUTION request with an empty data list.
			configMan.RequestCall(REQ_TYPE.MANAGE_PTZ, SUB_REQ_TYPE.CAMERA_RESOLUTION, new List<BaseObj>());
		}

		public override void StopService()
		{
			// Detaches this view model from the messenger, so replies that arrive after the screen
			// closes are not processed here.
			messenger.Messenger.DeRegister(this);

			//프리셋 화면에서 창을 닫으면 카메라 상세설정 창 닫기
			if (findDialog != null)
			{
				findDialog.Close();
				findDialog = null;
			}
			if (findViewModel != null)
			{
				findViewModel.Dispose();
				findViewModel = null;
			}

            // Clears only the flag; unlike ExitMaskModeExecute, nothing is sent through
            // SetXScreenMaskMode.
            IsMaskMode = false;
        }
        /* 수정된 내용 체크 */
        public override bool CheckModification()
        {
            // Always reports no unsaved changes. The setters and commands here send each change to
            // the device as soon as it is made.
            return false;
        }

        #region # 속성 Selected~

        public AssignmentSiteViewModel AssignmentSiteViewModel 
		{ 
			get { return assignmentSiteViewModel; } 
			set 
			{             
				assignmentSiteViewModel = value;
				RaisePropertyChanged("AssignmentSiteViewModel");
			} 
		}		
		/// <summary> Selected Camera </summary>
		public CameraModel SelectedCamera 
		{ 
			get { return selectedCamera; }
			// If mask mode is active when the camera changes, it is left first with the same
			// SetXScreenMaskMode(1) call used by ExitMaskModeExecute. The value must not be null,
			// because value.BaseUnit is read.
			set 
			{
				if (IsMaskMode)		// 화면 마스크 화면에 있었을 경우
				{
					IsMaskMode = false;

					messenger = App.GetContainer().Resolve<IMessengerService>();
					messenger.SetXScreenMaskMode(1);
				}

				// Stores a new CameraModel built from value.BaseUnit.Copy() and the value's
				// EntityDictionary, instead of keeping the object that was passed in.
				selectedCamera = new CameraModel(value.BaseUnit.Copy(), value.EntityDictionary); 
				RaisePropertyChanged("SelectedCamera");
			} 
		}

		/// <summary> Selected Camera Preset </summary>
		public PtzCtrlModel SelectedCameraptzCtrl
		{
			get { return selectedCameraptzCtrl; }
			set { selectedCameraptzCtrl = value; RaisePropertyChanged("SelectedCameraptzCtrl"); }
		}
		/// <summary> Selected PresetItem </summary>
		public PtzCtrlModel.ListItemModel SelectedPresetItem
		{
			get { return selectedPresetItem; }
			// A null value is ignored and the previous item stays selected. A non-null item sets
			// the combo index and then moves the camera to that preset.
			set
			{
				if (value == null)
					return;

				selectedPresetItem = value;
				RaisePropertyChanged("SelectedPresetItem");

				// Turns a device preset number into a combo index. For example, a camera without a
				// home position and an item with Index 5 gives SelectedPresetIndex 4.
				if(isSelectedCameraHasHomePosition) //홈포지션이 존재하는 카메라
					SelectedPresetIndex = (int)selectedPresetItem.Index;
				else//홈포지션이 없는 카메라
					SelectedPresetIndex = (int)(selectedPresetItem.Index) - 1;		
				MovePreset();
			}
		}

		/// <summary> Preset Index 목록 </summary>
		public List<int> LstPresetIndex
		{
			// Lists the preset numbers the combo offers. The list is 0..255 (256 entries) when
			// index 0 is available, otherwise 1..255 (255 entries), and null when no camera is
			// selected.
			get
			{
				if (this.SelectedCamera == null)
					return null;
				else
				{
					int initIdx = 1;

					// Index 0 is offered when the camera reports a home position capability, or
					// when it is a dewarped EPTZ or multisensor channel.
					if (((this.SelectedCamera.PtzCap) & STI_PTZ_CAP.PTZ_CAP_HOME_POSITION) == STI_PTZ_CAP.PTZ_CAP_HOME_POSITION)
					{
						initIdx = 0;
					}
					else if((SelectedCamera.SubType == CHANNEL_SUB_TYPE.EPTZ ||
						SelectedCamera.SubType == CHANNEL_SUB_TYPE.MULTISENSOR_PTZ) &&
						FisheyeDewarpOn)
					{
						initIdx = 0;
					} 

					List<int> LstIndex = new List<int>();
					for (int i = initIdx; i <= 255; i++)
						LstIndex.Add(i);

					return LstIndex;
				}
			}
		}

		public int SelectedPresetIndex
		{
			get { return selectedPresetIndex; }
			// Looks up the stored name for the chosen number so the name box shows it. If the slot
			// is unused, the name is cleared so a new name can be typed.
			set
			{
				selectedPresetIndex = value;
				RaisePropertyChanged("SelectedPresetIndex");

				if (SelectedCameraptzCtrl != null)
				{
					bool isHasSelectedIndex = false;
					for (int i = 0; i < SelectedCameraptzCtrl.LstItemModel.Count; i++)
					{
						// With a home position, the index is compared to Index as is; without one,
						// it is compared to Index - 1. For example, combo index 2 on a camera
						// without a home position matches the device preset with Index 3.
						if (this.isSelectedCameraHasHomePosition)
						{
							// 홈포지션이 있는 카메라로서....
							if (SelectedCameraptzCtrl.LstItemModel[i].Index == (uint)selectedPresetIndex)
							{
								this.SelectedPresetName = SelectedCameraptzCtrl.LstItemModel[i].Name;
								isHasSelectedIndex = true;

								break;
							}
						}
						else
						{
							if (SelectedCameraptzCtrl.LstItemModel[i].Index == (uint)selectedPresetIndex + 1)
							{
								this.SelectedPresetName = SelectedCameraptzCtrl.LstItemModel[i].Name;
								isHasSelectedIndex = true;
								break;
							}
						}
					}
					if (!isHasSelectedIndex)
						this.SelectedPresetName = "";

					// The name box's enabled state depends on which index is chosen, so it is
					// re-evaluated after each change.
					RaisePropertyChanged("IsEnabledPresetName");
				}
			}
		}

		public string SelectedPresetName
		{
			get { return selectedPresetName; }
			set { selectedPresetName = value; RaisePropertyChanged("SelectedPresetName"); }
		}

		/// <summary> Preset사용여부 </summary>
		public bool IsEnabledPreset
		{
			get { return isEnabledPreset; }
			set { isEnabledPreset = value; RaisePropertyChanged("IsEnabledPreset"); }
		}

		public bool IsEnabledPresetName
		{
			// Returns IsEnabledPreset, except when the item whose Index equals selectedPresetIndex
			// is the home position; that item's name cannot be edited.
			get
			{
				// With no list loaded, there is nothing to check against, so only the general
				// preset switch applies.
				if (selectedCameraptzCtrl == null)
					return this.isEnabledPreset;

				bool isFind = false;
				foreach (PtzCtrlModel.ListItemModel item in selectedCameraptzCtrl.LstItemModel)
				{
					if (item.Index == this.selectedPresetIndex)
					{
						isFind = true;
						break;
					}
				}


				if (isFind == false)
					return this.isEnabledPreset;


				foreach (PtzCtrlModel.ListItemModel item in selectedCameraptzCtrl.LstItemModel)
				{
					if (item.Index == this.selectedPresetIndex)
						return (this.isEnabledPreset && !item.IsHomePosition);//homeposition 이면 이름 수정 못함
				}

				return this.isEnabledPreset;
			}
		}

		/// <summary> 프리셋 그룹 사용여부 </summary>
		public bool IsEnabledPresetGroup
		{
			get { return isEnabledPresetGroup; }
			set { isEnabledPresetGroup = value; RaisePropertyChanged("IsEnabledPresetGroup"); }
		}

		/// <summary>
		/// Always true; the setter ignores its value and only raises a change notification.
		/// </summary>
		public bool CanUsePresetGroup
		{
			get
			{
				return true;
			}
			set
			{
				RaisePropertyChanged("CanUsePresetGroup");
			}
		}

		/// <summary> Preset 그룹 뷰모델 </summary>
		public PresetGroupViewModel PresetGroupViewModel
		{
			get { return presetGroupViewModel; }
			set { presetGroupViewModel = value; RaisePropertyChanged("PresetGroupViewModel"); }
		}

		/// <summary> 화면 마스크 모드 여부 </summary>
		public bool IsMaskMode
		{
			get { return isMaskMode; }
			set { isMaskMode = value; RaisePropertyChanged("IsMaskMode"); }
		}
		public bool IsEnabledMaskMode
		{
			get
			{
				// Masking is offered only when the tree selection is a Camera unit.
				if (this.AssignmentSiteViewModel.SelectedUnit != null)
				{
					if (this.AssignmentSiteViewModel.SelectedUnit.Unit is CommonLib.Channels.Camera)
						return true;
				}

				return false;
			}
		}

		/// <summary> 포커스 조절 사용가능 여부 </summary>
		public bool IsEnabledFocus
		{
			get { return isEnabledFocus; }
			set { isEnabledFocus = value; RaisePropertyChanged("IsEnabledFocus"); }
		}

		/// <summary> 포커스 조절값 </summary>
		public int SelectedFocusValueIdx
		{
			get { return selectedFocusValueIdx; }
			set { selectedFocusValueIdx = value; RaisePropertyChanged("SelectedFocusValueIdx"); }
		}

		/// <summary> Simple Focus 사용 여부 </summary>
		public bool IsEnabledSimpleFocus
		{
			get { return isEnabledSimpleFocus; }
			set { isEnabledSimpleFocus = value; RaisePropertyChanged("IsEnabledSimpleFocus"); }
		}

		/// <summary> 줌 조절값 </summary>
		public int SelectedZoomValueIdx
		{
			get { return selectedZoomValueIdx; }
			set { selectedZoomValueIdx = value; RaisePropertyChanged("SelectedZoomValueIdx"); }
		}

		/// <summary> P. Iris 값 조절 사용 여부 </summary>
		public bool IsEnabledPIrisValue
		{
			get { return isEnabledPIrisValue; }
			set { isEnabledPIrisValue = value; RaisePropertyChanged("IsEnabledPIrisValue"); }
		}
		/// <summary> P. Iris 값 </summary>
		public int PIrisValue
		{
			get { return pIrisValue; }
			set { pIrisValue = value; RaisePropertyChanged("PIrisValue"); }
		}

		/// <summary> WDR목록 </summary>
		public List<string> LstWDRMode
		{
			get { return lstWDRMode; }
			set { lstWDRMode = value; RaisePropertyChanged("LstWDRMode"); }
		}
		/// <summary> WDR 사용 여부 </summary>
		public bool IsEnabledWDRMode
		{
			get { return isEnabledWDRMode; }
			set { isEnabledWDRMode = value; RaisePropertyChanged("IsEnabledWDRMode"); }
		}
		/// <summary> 선택된 WDR Mode </summary>
		public int SelectedWDRModeIdx
		{
			get { return selectedWDRModeIdx; }
			// Sends the new mode to the device right away. The value must index into LstWDRMode,
			// because its string is parsed into the compensation mode enum. Code that loads
			// settings writes the field directly so that no SET request is echoed back.
			set
			{
				selectedWDRModeIdx = value;

				ImageCameraBacklight objBacklight = new ImageCameraBacklight();
				objBacklight.m_nParameter = IMAGE_CAMERA_BACKLIGHT_PARAM.IMAGE_CAMERA_BACKLIGHT_PARAM_MODE;
				objBacklight.m_nCompensationMode = (IMAGE_CAMERA_COMPENSATION_MODE)Enum.Parse(typeof(IMAGE_CAMERA_COMPENSATION_MODE), LstWDRMode[selectedWDRModeIdx]);
				System.Diagnostics.Trace.WriteLine("WDR Mode 수정 : " + objBacklight.m_nCompensationMode.ToString());
				ImageCamera baseUnit = new ImageCamera();
				// The request carries only the camera ids and the backlight part, with the
				// parameter marking which field changed.
				baseUnit.Uuid = SelectedCamera.UID;
				baseUnit.ParentUuid = SelectedCamera.ParentUuid;
				baseUnit.m_ImageCameraBacklight = objBacklight;
				configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_SETTING, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { baseUnit });

				RaisePropertyChanged("SelectedWDRModeIdx");
				// The level combo is shown only for the "WDR" mode, so its visibility is
				// recomputed here.
				RaisePropertyChanged("IsVisibleCboWDRLevel");
			}
		}
		/// <summary> WDR Level 사용여부 </summary>
		public bool IsEnabledWDRLevel
		{
			get { return isEnabledWDRLevel; }
			set { isEnabledWDRLevel = value; RaisePropertyChanged("IsEnabledWDRLevel"); }
		}
		/// <summary> WDR Level </summary>
		public int SelectedWDRLevelIdx
		{
			get { return selectedWDRLevelIdx; }
			// Sends the level right away: 0 is low, 1 middle and 2 high. Any other value leaves
			// m_nWDRLevel at its default in the request.
			set
			{
				selectedWDRLevelIdx = value;

				ImageCameraBacklight objBacklight = new ImageCameraBacklight();
				objBacklight.m_nParameter = IMAGE_CAMERA_BACKLIGHT_PARAM.IMAGE_CAMERA_BACKLIGHT_PARAM_WDR_LEVEL;
				if (selectedWDRLevelIdx == 0)
					objBacklight.m_nWDRLevel = IMAGE_SETTING_LEVEL.IMAGE_SETTING_LEVEL_LOW;
				else if (selectedWDRLevelIdx == 1)
					objBacklight.m_nWDRLevel = IMAGE_SETTING_LEVEL.IMAGE_SETTING_LEVEL_MIDDLE;
				else if (selectedWDRLevelIdx == 2)
					objBacklight.m_nWDRLevel = IMAGE_SETTING_LEVEL.IMAGE_SETTING_LEVEL_HIGH;

				ImageCamera baseUnit = new ImageCamera();
				baseUnit.Uuid = SelectedCamera.UID;
				baseUnit.ParentUuid = SelectedCamera.ParentUuid;
				baseUnit.m_ImageCameraBacklight = objBacklight;
				configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_SETTING, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { baseUnit });

				RaisePropertyChanged("SelectedWDRLevelIdx");
			}
		}

		/// <summary>
		/// WDR Level 콤보박스 표시여부
		/// </summary>
		public bool IsVisibleCboWDRLevel
		{
			get
			{
				// For example, with the list ["OFF","BLC","WDR"] and index 2 the result is true;
				// with index -1, or an index past the end of the list, it is false.
				if (SelectedWDRModeIdx != -1 && LstWDRMode.Count >= SelectedWDRModeIdx + 1)
					return LstWDRMode[SelectedWDRModeIdx] == "WDR" ? true : false;
				else
					return false;
			}
		}
		/// <summary> Day&Night 목록 </summary>
		public List<string> LstDayNightMode
		{
			get { return lstDayNightMode; }
			set { lstDayNightMode = value; RaisePropertyChanged("LstDayNightMode"); }
		}
		/// <summary> Day&Night 사용 여부 </summary>
		public bool IsEnabledDayNightMode
		{
			get { return isEnabledDayNightMode; }
			set { isEnabledDayNightMode = value; RaisePropertyChanged("IsEnabledDayNightMode"); }
		}
		/// <summary> 선택된 Day&Night Mode </summary>
		public int SelectedDayNightModeIdx
		{
			get { return selectedDayNightModeIdx; }
			// Sends the day/night mode right away. The value must index into LstDayNightMode, and
			// that entry must parse as an IMAGE_CAMERA_DAYNIGHT_MODE name.
			set
			{
				selectedDayNightModeIdx = value;

				ImageCameraDayNight objDayNight = new ImageCameraDayNight();
				objDayNight.m_nParameter = IMAGE_CAMERA_DAYNIGHT_PARAM.IMAGE_CAMERA_DAYNIGHT_PARAM_MODE;
				objDayNight.m_nDayNightMode = (IMAGE_CAMERA_DAYNIGHT_MODE)Enum.Parse(typeof(IMAGE_CAMERA_DAYNIGHT_MODE), LstDayNightMode[selectedDayNightModeIdx]);

				ImageCamera baseUnit = new ImageCamera();
				baseUnit.Uuid = SelectedCamera.UID;
				baseUnit.ParentUuid = SelectedCamera.ParentUuid;
				baseUnit.m_ImageCameraDayNight = objDayNight;
				configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_SETTING, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { baseUnit });

				RaisePropertyChanged("SelectedDayNightModeIdx");
			}
		}

		#endregion

		#region # 메시지 처리

		/// <summary> 화면에서 카메라 선택 </summary>
		private void AfterSelectedUnit(Message message)
		{
			IsEnabledPreset = false;
			IsEnabledPresetGroup = false;
			RaisePropertyChanged("IsEnabledPresetName");
			
			this.SelectedCameraptzCtrl = new PtzCtrlModel(new PtzCtrl(), SUB_REQ_TYPE.PRESET_LIST);

			if (this.AssignmentSiteViewModel.SelectedUnit.UnitType == typeof(CommonLib.Channels.Camera))
			{
				// A camera whose status does not have the running bit set stops here. Presets stay
				// disabled and the image controls are not reset.
				if (((ulong)this.AssignmentSiteViewModel.SelectedUnit.BaseUnit.Status & ((ulong)RecorderRunningStatus.RECORDER_RUNNING_STATUS_RUNNING)) != ((ulong)RecorderRunningStatus.RECORDER_RUNNING_STATUS_RUNNING))
					return;

				CntPTZNotReady = 0;

				// Goes through the SelectedCamera setter, which also leaves mask mode if it was
				// active.
				SelectedCamera = new CameraModel(this.AssignmentSiteViewModel.SelectedUnit.BaseUnit, null);
				if ((SelectedCamera.Unit is CommonLib.Channels.Camera) == false)
					return;

				//설정창에서 카메라를 선택했을 때 카메라 옵션 가져오기
				ImageCameraOptions cameraOptions = new ImageCameraOptions();
				cameraOptions.Uuid = this.SelectedCamera.UID;
				cameraOptions.ParentUuid = this.SelectedCamera.ParentUuid;
				// The reply arrives as ResImageSettings with GET_PTZ_IMAGE_OPTIONS, which fills
				// the WDR and day/night lists.
				configMan.RequestCall(REQ_TYPE.GET_PTZ_IMAGE_OPTIONS, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { cameraOptions });

				//포커스 설정 옵션
				ImageFocusOptions focusOption = new ImageFocusOptions();
				focusOption.Uuid = this.SelectedCamera.UID;
				focusOption.ParentUuid = this.SelectedCamera.ParentUuid;
				// The reply arrives as ResImageSettings with GET_PTZ_IMAGE_FOCUS_OPTIONS, which
				// enables or disables the focus and zoom buttons.
				configMan.RequestCall(REQ_TYPE.GET_PTZ_IMAGE_FOCUS_OPTIONS, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { focusOption });
			}

			// Also runs for units that are not cameras. It returns early only if no camera has
			// ever been selected.
			InitCameraSettingControls();
			RaisePropertyChanged("IsEnabledMaskMode");
		}

		// 카메라 내부 설정 컨트롤 초기화
		private void InitCameraSettingControls()
		{
			if (SelectedCamera == null)
				return;

			// Simple focus depends only on the cached PTZ capability bit, so it is set here
			// without waiting for a reply.
			IsEnabledSimpleFocus = (SelectedCamera.PtzCap & STI_PTZ_CAP.PTZ_CAP_SIMPLE_FOCUS) == STI_PTZ_CAP.PTZ_CAP_SIMPLE_FOCUS ? true : false;

			LstWDRMode.Clear();
			System.Diagnostics.Trace.WriteLine("LstWDRMode.Clear();");
			LstDayNightMode.Clear();
			IsEnabledWDRMode = false;
			IsEnabledWDRLevel = false;
			IsEnabledDayNightMode = false;
			IsEnabledPIrisValue = false;
			IsEnabledFocus = false;
			IsEnabledZoom = false;
			pIrisValue = 0;
			selectedWDRModeIdx = -1;
			selectedWDRLevelIdx = -1;
			selectedDayNightModeIdx = -1;
			
            RaisePropertyChanged("LstWDRMode");
			RaisePropertyChanged("LstDayNightMode");
			RaisePropertyChanged("PIrisValue");
			RaisePropertyChanged("SelectedWDRModeIdx");
			RaisePropertyChanged("SelectedWDRLevelIdx");
			RaisePropertyChanged("SelectedDayNightModeIdx");
		}		

		/// <summary> 해당 카메라의 프리셋 목록 요청 </summary>
		private void GetCameraPresetList()
		{
			SelectedCamera = new CameraModel(this.AssignmentSiteViewModel.SelectedUnit.BaseUnit, null);

			if (!(SelectedCamera.Unit is Camera))
				return;

			PtzCtrl ctrl = new PtzCtrl();
			ctrl.Uuid = selectedCamera.UID;
			ctrl.m_nAction = PTZ_ACTION.ACTION_SEND;
			ctrl.m_nCommand = PTZ_COMMAND.COMMAND_PRESET;

			// Preset groups are turned off for dewarped channels, and presets are turned on before
			// the reply arrives.
			if ((SelectedCamera.SubType == CHANNEL_SUB_TYPE.EPTZ ||
				SelectedCamera.SubType == CHANNEL_SUB_TYPE.MULTISENSOR_PTZ) &&
				FisheyeDewarpOn)
			{
				//HomePosition 지원 안함
				IsEnabledPreset = true;
				IsEnabledPresetGroup = false;
				// Get preset position from plugin
				configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, new List<BaseObj>() { ctrl });
			}
			else if ((selectedCamera.UnitCap & Unit_Cap.CAP_CTRL_PRESET) == Unit_Cap.CAP_CTRL_PRESET
				&& (selectedCamera.PtzCap & STI_PTZ_CAP.PTZ_CAP_MANAGE_PRESET) == STI_PTZ_CAP.PTZ_CAP_MANAGE_PRESET)
			{
				configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, new List<BaseObj>() { ctrl });
			}
		}

		/// <summary>
		/// The dewarp flag has to be stored before GetCameraPresetList runs, because that method
		/// branches on it.
		/// </summary>
		private void ResGetTileStatus(Message message)
		{
			FisheyeDewarpOn = ((TileStatus)message.Payload).m_bFishEyeDewarpOn;
			GetCameraPresetList();
		}

		/// <summary>
		/// Handles every preset reply by result code. UNSUBSCRIBE_DONE re-requests the list;
		/// NOT_READY retries once; SUCCESS builds or refreshes the list; PTZ_PRESETNAME_EXISTED
		/// shows a warning. Nothing happens if no camera is selected.
		/// </summary>
		private void ResCameraPresetList(Message message)
		{
			if(SelectedCamera == null)
				return;

			RequestObj requestObj = (RequestObj)message.Payload;

			if (requestObj.m_nResCode == RES_CODE.UNSUBSCRIBE_DONE)
			{
				GetCameraPresetList();
			}
			else if (requestObj.m_nResCode == RES_CODE.NOT_READY)
			{				
				// A second NOT_READY for the same selection only logs. No further retry happens
				// until a new camera is selected and the counter is reset.
				if (CntPTZNotReady != 0)
				{
					Debug.WriteLine("Not ready");
					return;
				}

				// Blocks the handling thread for 500 ms before the single retry.
				Thread.Sleep(500);

				CntPTZNotReady++;
				GetCameraPresetList();
			}
			else if (requestObj.m_nResCode == RES_CODE.SUCCESS)
			{
				// A successful reply is expected to carry a PtzCtrl as its first data object.
				PtzCtrl ctrl = (PtzCtrl)requestObj.m_lstData[0];
				PtzCtrl.ListItem listItem;
				if (requestObj.m_nSubCommand == SUB_REQ_TYPE.PRESET_LIST)
				{
					if (ctrl.m_nAction == PTZ_ACTION.ACTION_PRESET_LIST)
					{
						IsEnabledPreset = true;
						IsEnabledPresetGroup = true;
                        this.isSelectedCameraHasHomePosition = false;

						// The device list does not include the home position, so a synthetic entry
						// named "HomePosition" with index 0 is put in front and the offset flag is
						// set.
						if ((SelectedCamera.PtzCap & STI_PTZ_CAP.PTZ_CAP_HOME_POSITION) == STI_PTZ_CAP.PTZ_CAP_HOME_POSITION)
						{
							//홈포지션 추가
							listItem = new PtzCtrl.ListItem();
							listItem.m_nIndex = (uint)0;
							listItem.m_strName = "HomePosition";
							ctrl.m_lstItem.Insert(0, listItem);

							this.isSelectedCameraHasHomePosition = true;
						}


						SelectedCameraptzCtrl = new PtzCtrlModel(ctrl, requestObj.m_nSubCommand);
						// Selects the first slot: the home position when one exists, otherwise
						// device preset 1. This setter does not set SelectedPresetItem, so the
						// camera does not move.
						SelectedPresetIndex = 0;
					}
					else if (ctrl.m_nAction == PTZ_ACTION.ACTION_RESET_PRESET
						|| ctrl.m_nAction == PTZ_ACTION.ACTION_DELETE_PRESET)
					{
						// After a reset or delete, the whole list is fetched again instead of
						// being edited locally.
						GetCameraPresetList();						
					}
				}
				else if (requestObj.m_nSubCommand == SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS)
				{
					IsEnabledPreset = true;
					// disable preset group
					isEnabledPresetGroup = false;


					this.isSelectedCameraHasHomePosition = false;

					// A home entry is added when the list is empty or its first item is not index
					// 0. Its default pan, tilt and zoom depend on the sub type and, for EPTZ, on
					// how the camera is installed.
					if (ctrl.m_lstItem.Count == 0
					||	(ctrl.m_lstItem.Count > 0 && ctrl.m_lstItem[0].m_nIndex != 0)
					)
					{
						//홈포지션 추가
						listItem = new PtzCtrl.ListItem();

						// Multisensor default: pan and tilt 0, zoom 114.59. If neither sub type
						// flag matches, pan, tilt and zoom keep the ListItem defaults.
						if ((SelectedCamera.SubType & CHANNEL_SUB_TYPE.MULTISENSOR_PTZ) == CHANNEL_SUB_TYPE.MULTISENSOR_PTZ)// MULTISENSOR_PTZ
						{
							listItem.m_fPan = 0;
							listItem.m_fTilt = 0;
							listItem.m_fZoom = 114.59F;
						}
						else if ((SelectedCamera.SubType & CHANNEL_SUB_TYPE.EPTZ) == CHANNEL_SUB_TYPE.EPTZ) // EPTZ
						{
							// EPTZ defaults: wall 0.5/0.5, wall-left tilt 0.6, wall-right tilt
							// 0.7, otherwise tilt 0.6. Pan is 0 except on the wall case, and zoom
							// is 1.5 in every case.
							if (SelectedCamera.CameraInstallType == PTZ_INSTALL_TYPE.WALL)
							{
								listItem.m_fPan = 0.5F;
								listItem.m_fTilt = 0.5F;
								listItem.m_fZoom = 1.5F;
							}
							else if (SelectedCamera.CameraInstallType == PTZ_INSTALL_TYPE.WALL_LEFT)
							{
								listItem.m_fPan = 0.0F;
								listItem.m_fTilt = 0.6F;
								listItem.m_fZoom = 1.5F;
							}
							else if (SelectedCamera.CameraInstallType == PTZ_INSTALL_TYPE.WALL_RIGHT)
							{
								listItem.m_fPan = 0.0F;
								listItem.m_fTilt = 0.7F;
								listItem.m_fZoom = 1.5F;
							}
							else//CEILING
							{
								listItem.m_fPan = 0.0F;
								listItem.m_fTilt = 0.6F;
								listItem.m_fZoom = 1.5F;
							}
						}

						listItem.m_nIndex = (uint)0;
						listItem.m_strName = "HomePosition";

						ctrl.m_lstItem.Insert(0, listItem);
						isSelectedCameraHasHomePosition = true;
					}
					else if (ctrl.m_lstItem.Count > 0 && ctrl.m_lstItem[0].m_nIndex == 0)
						isSelectedCameraHasHomePosition = true;

					SelectedCameraptzCtrl = new PtzCtrlModel(ctrl, requestObj.m_nSubCommand);
					SelectedPresetIndex = 0;
				}
			}
			else if (requestObj.m_nResCode == RES_CODE.PTZ_PRESETNAME_EXISTED)
			{
				OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
				messageViewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_EXIST_PRESET_NAME");
				messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
				dialog.ShowDialog(this, messageViewModel);
			}

			// The start of the offered index range can depend on the reply, so the index list is
			// always re-read.
			RaisePropertyChanged("LstPresetIndex");
		}

		/// <summary>
		/// Moves the camera to SelectedPresetItem. Normal PTZ sends either a home-position move or
		/// a preset recall by index and name. Dewarped channels send a goto with the item's stored
		/// pan, tilt and zoom at speed 50. SelectedCamera and SelectedPresetItem must be non-null.
		/// </summary>
		private void MovePreset()
		{
			PtzCtrl ptzCtrl;
			if ((SelectedCamera.SubType != CHANNEL_SUB_TYPE.EPTZ &&
					SelectedCamera.SubType != CHANNEL_SUB_TYPE.MULTISENSOR_PTZ) ||
					!FisheyeDewarpOn)	//일반 PTZ
			{
				if (SelectedPresetItem.IsHomePosition)
				{
					// 홈포지션으로 이동			
					ptzCtrl = new PtzCtrl();
					PtzCtrl.ListItem item = new PtzCtrl.ListItem();
					item.m_nIndex = SelectedPresetItem.Index;
					item.m_strName = SelectedPresetItem.Name;
					ptzCtrl.m_lstItem.Add(item);
					ptzCtrl.Uuid = this.SelectedCamera.UID;
					ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_POINT_AND_MOVE;
					ptzCtrl.m_nAction = PTZ_ACTION.ACTION_HOME_POSITION;

					configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, new List<BaseObj>() { ptzCtrl });
				}
				else
				{
					//이동
					ptzCtrl = new PtzCtrl();
					PtzCtrl.ListItem item = new PtzCtrl.ListItem();
					item.m_nIndex = SelectedPresetItem.Index;
					item.m_strName = SelectedPresetItem.Name;
					ptzCtrl.m_lstItem.Add(item);
					ptzCtrl.Uuid = this.SelectedCamera.UID;
					ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_PRESET;
					ptzCtrl.m_nAction = PTZ_ACTION.ACTION_POINT;

					configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, new List<BaseObj>() { ptzCtrl });
				}
			}
			else // ERPTZ
			{
				ptzCtrl = new PtzCtrl();
				ptzCtrl.Uuid = ((CommonLib.Channels.Camera)SelectedCamera.Unit).Uuid;
				ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_ERPTZ;
				ptzCtrl.m_nAction = PTZ_ACTION.ACTION_ERPTZ_GOTO;
				ptzCtrl.m_fPan = SelectedPresetItem.PanF;
				ptzCtrl.m_fTilt = SelectedPresetItem.TiltF;
				ptzCtrl.m_fZoom = SelectedPresetItem.ZoomF;
				ptzCtrl.m_nSpeed = 50;

				configMan.RequestCall(REQ_TYPE.BIND_ERPTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, new List<BaseObj>() { ptzCtrl });
			}
		}

		#endregion

		#region # Preset / Preset Group Commands

		/// <summary> 프리셋 저장 커맨드 </summary>
		public ICommand SavePresetCommand
		{
			// A new command object is created on every read of the property.
			get { return new RelayCommand(SavePresetExecute); }
		}
		/// <summary>
		/// Validates the name, then refuses to save once the list holds exactly 127 entries; the
		/// synthetic home entry is counted when present. Dewarped channels save in two steps: they
		/// first fetch the current absolute position, and GetAbsPosition then sends the updated
		/// list.
		/// </summary>
		private void SavePresetExecute()
		{
			if (IsValidPresetName() == false)
				return;

			if (SelectedCameraptzCtrl.LstItemModel.Count == 127)
			{
				OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
				oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_127PRESET");
				oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
				dialog.ShowDialog(this, oneBtnMessageViewModel);
			}
			else
			{
				PtzCtrl ptzCtrl;
				if ((SelectedCamera.SubType != CHANNEL_SUB_TYPE.EPTZ &&
					SelectedCamera.SubType != CHANNEL_SUB_TYPE.MULTISENSOR_PTZ)	||
					!FisheyeDewarpOn)	//일반 PTZ
				{
					// A home item whose name box still reads "HomePosition" stores the current
					// position as the new home position instead of as a numbered preset.
					if (this.SelectedPresetItem != null
						&& this.SelectedPresetItem.IsHomePosition
						&& this.SelectedPresetName == "HomePosition")
					{
						ptzCtrl = new PtzCtrl();
						PtzCtrl.ListItem item = new PtzCtrl.ListItem();
						item.m_nIndex = this.SelectedPresetItem.Index;
						item.m_strName = this.SelectedPresetItem.Name;
						ptzCtrl.m_lstItem.Add(item);
						ptzCtrl.Uuid = this.SelectedCamera.UID;
						ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_POINT_AND_MOVE;
						ptzCtrl.m_nAction = PTZ_ACTION.ACTION_HOME_POSITION_SET;
						configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, new List<BaseObj>() { ptzCtrl });
					}
					else
					{
						ptzCtrl = new PtzCtrl();
						PtzCtrl.ListItem item = new PtzCtrl.ListItem();

						// The combo index is converted back to a device number. For example,
						// without a home position, combo index 0 saves device preset 1.
						if (isSelectedCameraHasHomePosition)
							item.m_nIndex = (uint)this.SelectedPresetIndex;
						else
							item.m_nIndex = (uint)this.SelectedPresetIndex + 1;

						item.m_strName = this.SelectedPresetName;
						ptzCtrl.m_lstItem.Add(item);
						ptzCtrl.Uuid = SelectedCamera.UID;
						ptzCtrl.m_nAction = PTZ_ACTION.ACTION_PRESET_SET;
						ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_PRESET;

						configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, new List<BaseObj>() { ptzCtrl });
					}
				}
				else // OPTZ
				{
					ptzCtrl = new PtzCtrl();
					ptzCtrl.ParentUuid = SelectedCamera.ParentUuid;
					ptzCtrl.Uuid = SelectedCamera.UID;
					ptzCtrl.m_nAction = PTZ_ACTION.ACTION_ERPTZ_ADD_POSITION;
					ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_ERPTZ;

					if (SelectedCamera.SubType == CHANNEL_SUB_TYPE.EPTZ ||
						SelectedCamera.SubType == CHANNEL_SUB_TYPE.MULTISENSOR_PTZ)
					{
						// Registers a one-shot handler that removes itself when the position reply
						// arrives.
						messenger.Messenger.Register<Message>("GetAbsPosition", new Action<Message>(GetAbsPosition));
						configMan.RequestCall(REQ_TYPE.BIND_ERPTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, new List<BaseObj>() { ptzCtrl });
					}
				}
			}
		}

		/// <summary>
		/// Accepts only a non-empty name made of ASCII letters and digits. For example, "Gate1"
		/// passes, while "Gate 1" fails because of the space. On failure a warning dialog shows the
		/// matching message and false is returned.
		/// </summary>
		private bool IsValidPresetName()
		{
			bool bResult = true;
			string strMsg = "";

			string strPresetName = SelectedPresetName;
			if (strPresetName == "")
			{
				bResult = false;
				strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PRESET_NAME");
			}
			else if (System.Text.RegularExpressions.Regex.IsMatch(strPresetName, @"^[a-zA-Z0-9]+$") == false)
			{
				bResult = false;
				strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_PRESET_ONLY");
			}

			if (bResult == false)
			{
				//메시지 다이얼로그 호출
				OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
				messageViewModel.Message = strMsg;
				messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
				dialog.ShowDialog(this, messageViewModel);
			}

			return bResult;
		}

		/// <summary>
		/// Second step of saving on a dewarped channel. It removes its own handler, copies the
		/// current list, puts in the new preset with the reported pan, tilt and zoom, and sends the
		/// whole list back.
		/// </summary>
		private void GetAbsPosition(Message message)
		{
			PtzCtrl absPosition = (PtzCtrl)message.Payload;

			messenger.Messenger.DeRegister("GetAbsPosition", new Action<Message>(GetAbsPosition));

			PtzCtrl ptzCtrl = new PtzCtrl();
			ptzCtrl.ParentUuid = SelectedCamera.ParentUuid;
			ptzCtrl.Uuid = SelectedCamera.UID;
			ptzCtrl.m_nAction = PTZ_ACTION.ACTION_PRESET_SET;
			ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_PRESET;

			//기존 preset item list를 복사
			for(int iIdx = 0; iIdx < SelectedCameraptzCtrl.LstItemModel.Count; iIdx++)
			{
				// Copies as many items from the underlying control's list as the model list holds.
				ptzCtrl.m_lstItem.Add(((PtzCtrl)SelectedCameraptzCtrl.Control).m_lstItem[iIdx]);
			}
			//new preset item 생성
			PtzCtrl.ListItem item = new PtzCtrl.ListItem();

			if (isSelectedCameraHasHomePosition)
				item.m_nIndex = (uint)this.SelectedPresetIndex;
			else
				item.m_nIndex = (uint)this.SelectedPresetIndex + 1;

			item.m_strName = this.SelectedPresetName;
			item.m_fPan = absPosition.m_fPan;
			item.m_fTilt = absPosition.m_fTilt;
			item.m_fZoom = absPosition.m_fZoom;

			// An entry with the same index is replaced. Otherwise the new item goes after the last
			// entry with a smaller index. For example, indexes [0,1,4] and new index 3 give
			// iInsertIdx 1 and the list [0,1,3,4].
			bool bNoFind = true;
			int iInsertIdx = -1;
			for(int iIdx = 0; iIdx < ptzCtrl.m_lstItem.Count; iIdx++)
			{
				//preset index 검색
				if (ptzCtrl.m_lstItem[iIdx].m_nIndex == item.m_nIndex)
				{
					bNoFind = false;
					//같으면 존재할 경우(preset index로 추가, 수정 판단
					ptzCtrl.m_lstItem[iIdx] = item;
				}
				else if(ptzCtrl.m_lstItem[iIdx].m_nIndex < item.m_nIndex)
					iInsertIdx = iIdx;
			}
			if (bNoFind)
			{
				// No entry has a smaller index, for example when the list is empty, so the item is
				// appended at the end.
				if (iInsertIdx == -1)
					ptzCtrl.m_lstItem.Add(item);
				else
					ptzCtrl.m_lstItem.Insert(iInsertIdx + 1, item);
			}

			configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, new List<BaseObj>() { ptzCtrl });
		}

		/// <summary> 프리셋 삭제 커맨드 </summary>
		public ICommand DeletePresetCommand
		{
			get { return new RelayCommand(DeletePresetExecute); }
		}
		/// <summary>
		/// Deletes the selected slot. A null name stops here, but an empty name does not. Normal
		/// PTZ sends a delete for the device index. Dewarped channels send the full list minus the
		/// matching entry.
		/// </summary>
		private void DeletePresetExecute()
		{
			if (SelectedPresetName == null)
				return;

			PtzCtrl ptzCtrl;
			if ((SelectedCamera.SubType != CHANNEL_SUB_TYPE.EPTZ &&
				SelectedCamera.SubType != CHANNEL_SUB_TYPE.MULTISENSOR_PTZ) ||
				!FisheyeDewarpOn)	//일반 PTZ
			{
				ptzCtrl = new PtzCtrl();
				PtzCtrl.ListItem item = new PtzCtrl.ListItem();

				// Same index conversion as in saving: without a home position, device number =
				// combo index + 1.
				if (isSelectedCameraHasHomePosition)
					item.m_nIndex = (uint)SelectedPresetIndex;
				else
					item.m_nIndex = (uint)this.SelectedPresetIndex + 1;

				item.m_strName = SelectedPresetName;
				ptzCtrl.m_lstItem.Add(item);
				ptzCtrl.Uuid = SelectedCamera.UID;
				ptzCtrl.m_nAction = PTZ_ACTION.ACTION_PRESET_DELETE;
				ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_PRESET;
				configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, new List<BaseObj>() { ptzCtrl });
			}
			else // OPTZ
			{
				ptzCtrl = new PtzCtrl();
				ptzCtrl.ParentUuid = SelectedCamera.ParentUuid;
				ptzCtrl.Uuid = SelectedCamera.UID;
				ptzCtrl.m_nAction = PTZ_ACTION.ACTION_PRESET_DELETE;
				ptzCtrl.m_nCommand = PTZ_COMMAND.COMMAND_PRESET;

				//기존 preset item list를 복사
				for (int i = 0; i < SelectedCameraptzCtrl.LstItemModel.Count; i++)
				{
					ptzCtrl.m_lstItem.Add(((PtzCtrl)SelectedCameraptzCtrl.Control).m_lstItem[i]);
				}

				int nDelIndex = -1;
				// Entries whose index matches the selection are removed from the copy; the
				// device's own list is not changed here.
				for (int i = 0; i < ptzCtrl.m_lstItem.Count; i++)
				{
					if(isSelectedCameraHasHomePosition)
					{
						if (ptzCtrl.m_lstItem[i].m_nIndex == SelectedPresetIndex)
						{
							nDelIndex = (int)ptzCtrl.m_lstItem[i].m_nIndex;
							ptzCtrl.m_lstItem.RemoveAt( i );
						}
					}
					else
					{
						if (ptzCtrl.m_lstItem[i].m_nIndex == SelectedPresetIndex+1)
						{
							nDelIndex = (int)ptzCtrl.m_lstItem[i].m_nIndex;
							ptzCtrl.m_lstItem.RemoveAt( i );
						}
					}
				}

				configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.ERPTZ_PRESET_POSITIONS, new List<BaseObj>() { ptzCtrl });
			}
		}

		/// <summary> 프리셋 그룹 호출 커맨드 </summary>
		public ICommand PopPresetGroupCommand
		{
			get { return new RelayCommand<System.Windows.UIElement>(ui => this.PopPresetGroupExecute(ui)); }
		}
		/// <summary>
		/// Uses the preset group singleton, starts its service, and hands it this screen's preset
		/// list before asking for the camera's preset groups.
		/// </summary>
		private void PopPresetGroupExecute(System.Windows.UIElement targetUI)
		{
			this.PresetGroupViewModel = ConfigurationManager.ViewModel.PresetGroupViewModel.Instance;
			this.PresetGroupViewModel.StartService();
			this.PresetGroupViewModel.SelectedCameraptzCtrl = this.SelectedCameraptzCtrl;
		
			PresetGroupCtrl pPTZControl = new PresetGroupCtrl();
			pPTZControl.m_CamUuid = SelectedCamera.UID;
			configMan.RequestCall(REQ_TYPE.MANAGE_PTZ, SUB_REQ_TYPE.PRESET_GROUP_LIST, new List<BaseObj>() { pPTZControl });
		}

		#endregion

		#region # Message receivers
        protected void OnGetUnitList(Message message)
		{			
            // Keeps exactly Site and Recorder types, and Camera including subclasses, so the tree
            // shows only sites, recorders and cameras.
            var units = from e in message.Payload as IEnumerable<BaseObj>
							 where e.GetType() == typeof(Site) || e.GetType() == typeof(Recorder) || e is Camera
							 select e;

			this.AssignmentSiteViewModel.SetUnits(units);

			// Only the first full list fills the tree; later changes arrive through
			// UpdateUnitList.
			messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
		}

		private void OnUpdateUnitList(Message message)
		{			
			// The query is deferred, so it is evaluated again by UpdateUnitList, Any and First.
			var units = from e in message.Payload as IEnumerable<BaseObj>
						where e.GetType() == typeof(Site) || e.GetType() == typeof(Recorder) || e is Camera
						select (BaseUnit)e;
			AssignmentSiteViewModel.UpdateUnitList(units);

			// If the selected camera is in the update and maps to exactly one tree model,
			// SelectedCamera is rebuilt from that model's unit so its status and capabilities
			// follow the update.
			if (this.SelectedCamera != null)
			{
				BaseUnit tempSelected = null;
				if (units.Any(u => u.Uuid == this.SelectedCamera.UID))
                    tempSelected = units.First(u => u.Uuid == this.SelectedCamera.UID);

				if (tempSelected != null)
				{
					if (AssignmentSiteViewModel.linearDevices.ContainsKey(tempSelected.Uuid))
					{
						List<ConfigurationManager.Model.UnitModel> tempList = AssignmentSiteViewModel.linearDevices[tempSelected.Uuid];
						if (tempList.Count == 1)
							this.SelectedCamera = new CameraModel((BaseUnit)tempList[0].Unit, null);
					}
				}
			}
		}
		private void OnChangeUseDeviceNameOption(Message obj)
		{
			// Relabels the tree when the option to show device names changes.
			AssignmentSiteViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
		}

		#endregion

		/// <summary> 마스크 모드 진입 요청 커맨드 </summary>
		public RelayCommand EnterMaskModeCommand
		{
			get 
			{ 
				return new RelayCommand(EnterMaskModeExecute); 
			}
		}
		/// <summary>
		/// Sets the flag and calls SetXScreenMaskMode(0). Leaving mask mode, or changing camera
		/// while in it, calls SetXScreenMaskMode(1).
		/// </summary>
		private void EnterMaskModeExecute()
		{
			IsMaskMode = true;

			// The messenger service is resolved again from the container before each mask call.
			messenger = App.GetContainer().Resolve<IMessengerService>();
			messenger.SetXScreenMaskMode(0);
		}

		/// <summary> 마스크 모드 종료 요청 커맨드 </summary>
		public RelayCommand ExitMaskModeCommand
		{
			get 
			{
				return new RelayCommand(ExitMaskModeExecute); 
			}
		}
		private void ExitMaskModeExecute()
		{
			IsMaskMode = false;

			messenger = App.GetContainer().Resolve<IMessengerService>();
			messenger.SetXScreenMaskMode(1);		 
			// Asks for the drawn mask figures; they arrive in ResXScreenMaskSettings, which sends
			// them to the camera.
			messenger.ReqXScreenMaskSettings(0);
		}

		private void ResXScreenMaskSettings(Message message)
		{
			// Turns each figure's points and original size into one MaskRect, then sends them all
			// as a single CameraMask for the current camera. An empty figure list sends a mask
			// with no rectangles.
			List<XTile.Figure> objList = message.Payload as List<XTile.Figure>;

			CommonLib.Control.CameraMask objMask = new CommonLib.Control.CameraMask();
			objMask.Uuid = SelectedCamera.UID;
			objMask.ParentUuid = SelectedCamera.ParentUuid;
			foreach (var objFigure in objList)
			{
				CommonLib.Control.MaskRect objMaskRect = new CommonLib.Control.MaskRect();
				objMaskRect.m_lstPoints = objFigure.m_lstPoints;
				objMaskRect.sizeOrg = objFigure.m_SizeOrg;
				objMask.m_ltMask.Add(objMaskRect);
			}

			configMan.RequestCall(REQ_TYPE.MANAGE_MASKING, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { objMask });
		}
		
		public RelayCommand FocusNearCommand
		{
			get 
			{
				return new RelayCommand(FocusNearExecute); 
			}
		}
		/// <summary> 포커스 Near 실행 커맨드 </summary>
		private void FocusNearExecute()
		{
			ImageFocusControl objPTZControl = new ImageFocusControl();
			objPTZControl.Uuid = SelectedCamera.UID;
			objPTZControl.ParentUuid = SelectedCamera.ParentUuid;
			objPTZControl.m_nParameter = IMAGE_FOCUS_PARAM.IMAGE_FOCUS_FOCUS;
			if (SelectedFocusValueIdx == 0)			// FOCUS_LEVEL_FAST
				objPTZControl.m_nFocus = -100;
			else if (SelectedFocusValueIdx == 1)	// FOCUS_LEVEL_NORMAL
				objPTZControl.m_nFocus = -10;
			else									// FOCUS_LEVEL_SLOW
				objPTZControl.m_nFocus = -1;
			configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_FOCUS, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { objPTZControl });
		}

		public RelayCommand FocusFarCommand
		{
			get 
			{
				return new RelayCommand(FocusFarExecute); 
			}
		}
		/// <summary> 포커스 Far 실행 커맨드 </summary>
		private void FocusFarExecute()
		{
			ImageFocusControl objPTZControl = new ImageFocusControl();
			objPTZControl.Uuid = SelectedCamera.UID;
			objPTZControl.ParentUuid = SelectedCamera.ParentUuid;
			objPTZControl.m_nParameter = IMAGE_FOCUS_PARAM.IMAGE_FOCUS_FOCUS;
			if (SelectedFocusValueIdx == 0)			// FOCUS_LEVEL_FAST
				objPTZControl.m_nFocus = 100;
			else if (SelectedFocusValueIdx == 1)	// FOCUS_LEVEL_NORMAL
				objPTZControl.m_nFocus = 10;
			else									// FOCUS_LEVEL_SLOW
				objPTZControl.m_nFocus = 1;
			configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_FOCUS, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { objPTZControl });
		}

		public RelayCommand SimpleFocusCommand
		{
			get 
			{
				return new RelayCommand(SimpleFocusExecute); 
			}
		}
		/// <summary> Simple Focus 실행 커맨드 </summary>
		private void SimpleFocusExecute()
		{
			PtzCtrl objPTZControl = new PtzCtrl();
			objPTZControl.Uuid = SelectedCamera.UID;
			objPTZControl.m_nAction = PTZ_ACTION.ACTION_ONE_TOUCH_FOCUS;
			objPTZControl.m_nCommand = PTZ_COMMAND.COMMAND_POINT_AND_MOVE;
            configMan.RequestCall(REQ_TYPE.BIND_PTZ_CONTROL, SUB_REQ_TYPE.PRESET_LIST, new List<BaseObj>() { objPTZControl });
		}

		/// <summary>
		/// Set from the zoom action bit in the focus options reply and cleared by
		/// InitCameraSettingControls.
		/// </summary>
		public bool IsEnabledZoom
		{
			get { return isEnabledZoom; }
			set { isEnabledZoom = value; RaisePropertyChanged("IsEnabledZoom"); }
		}
		public RelayCommand ZoomInCommand
		{
			get 
			{
				return new RelayCommand(ZoomInExecute); 
			}
		}
		/// <summary> Zoom In 실행 커맨드 </summary>
		private void ZoomInExecute()
		{
			ImageFocusControl objPTZControl = new ImageFocusControl();
			objPTZControl.Uuid = SelectedCamera.UID;
			objPTZControl.ParentUuid = SelectedCamera.ParentUuid;
			objPTZControl.m_nParameter = IMAGE_FOCUS_PARAM.IMAGE_FOCUS_ZOOM;
			if (SelectedZoomValueIdx == 0)			// FOCUS_LEVEL_FAST
				objPTZControl.m_nZoom = -100;
			else if (SelectedZoomValueIdx == 1)	// FOCUS_LEVEL_NORMAL
				objPTZControl.m_nZoom = -10;
			else									// FOCUS_LEVEL_SLOW
				objPTZControl.m_nZoom = -1;
			configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_FOCUS, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { objPTZControl });
		}

		public RelayCommand ZoomOutCommand
		{
			get 
			{
				return new RelayCommand(ZoomOutExecute); 
			}
		}
		/// <summary> Zoom Out 실행 커맨드 </summary>
		private void ZoomOutExecute()
		{			
			ImageFocusControl objPTZControl = new ImageFocusControl();
			objPTZControl.Uuid = SelectedCamera.UID;
			objPTZControl.ParentUuid = SelectedCamera.ParentUuid;
			objPTZControl.m_nParameter = IMAGE_FOCUS_PARAM.IMAGE_FOCUS_ZOOM;
			if (SelectedZoomValueIdx == 0)			// FOCUS_LEVEL_FAST
				objPTZControl.m_nZoom = 100;
			else if (SelectedZoomValueIdx == 1)	// FOCUS_LEVEL_NORMAL
				objPTZControl.m_nZoom = 10;
			else									// FOCUS_LEVEL_SLOW
				objPTZControl.m_nZoom = 1;
			configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_FOCUS, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { objPTZControl });
		}

		/// <summary>
		/// Handles image replies. Any result other than SUCCESS is ignored. Options replies build
		/// the mode lists and enable flags, settings replies select the current values, and focus
		/// option replies enable the focus and zoom buttons.
		/// </summary>
		private void ResImageSettings(Message message)
		{							
			RequestObj objReqObj = message.Payload as RequestObj;
			if (objReqObj.m_nResCode != RES_CODE.SUCCESS)
				return;

			switch (objReqObj.m_nCommand)
			{
				case REQ_TYPE.GET_PTZ_IMAGE_OPTIONS:
					{
						ImageCameraOptions objOptions = (ImageCameraOptions)objReqObj.m_lstData[0];

						List<string> tempWDRMode = new List<string>();
						List<string> tempDayNightMode = new List<string>();

						// Mode names are added in a fixed order from the supported-range bits.
						// That order sets the combo indexes used later by IndexOf and Enum.Parse.
						if ((objOptions.m_nCompensationModeRange & IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_OFF)
							== IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_OFF)
						{
							tempWDRMode.Add("OFF");
							System.Diagnostics.Trace.WriteLine("LstWDRMode.OFF 추가");
						}
						if ((objOptions.m_nCompensationModeRange & IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_BLC)
							== IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_BLC)
						{
							tempWDRMode.Add("BLC");
							System.Diagnostics.Trace.WriteLine("LstWDRMode.BLC 추가");
						}
						if ((objOptions.m_nCompensationModeRange & IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_HLC)
							== IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_HLC)
						{
							tempWDRMode.Add("HLC");
							System.Diagnostics.Trace.WriteLine("LstWDRMode.HLC 추가");
						}
						if ((objOptions.m_nCompensationModeRange & IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_WDR)
							== IMAGE_CAMERA_COMPENSATION_MODE.IMAGE_CAMERA_COMPENSATION_MODE_WDR)
						{
							tempWDRMode.Add("WDR");
							System.Diagnostics.Trace.WriteLine("LstWDRMode.WDR 추가");
						}

						if ((objOptions.m_nDayNightModeRange & IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_COLOR)
							== IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_COLOR)
							tempDayNightMode.Add("COLOR");
						if ((objOptions.m_nDayNightModeRange & IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_BW)
							== IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_BW)
							tempDayNightMode.Add("BW");
						if ((objOptions.m_nDayNightModeRange & IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_AUTO)
							== IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_AUTO)
							tempDayNightMode.Add("AUTO");
						if ((objOptions.m_nDayNightModeRange & IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_EXTERNAL)
							== IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_EXTERNAL)
							tempDayNightMode.Add("EXTERNALBW");
						if ((objOptions.m_nDayNightModeRange & IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_SCHEDULE)
							== IMAGE_CAMERA_DAYNIGHT_MODE.IMAGE_CAMERA_DAYNIGHT_MODE_SCHEDULE)
							tempDayNightMode.Add("SCHEDULE");

						IsEnabledWDRMode = (objOptions.m_nCompensationModeAction & IMAGE_CAMERA_COMPENSATION_MODE_ACTION.IMAGE_CAMERA_COMPENSATION_MODE_ACTION_SET) ==
								IMAGE_CAMERA_COMPENSATION_MODE_ACTION.IMAGE_CAMERA_COMPENSATION_MODE_ACTION_SET ? true : false;
						// The level combo is enabled by the same compensation-mode SET bit as the
						// mode combo.
						IsEnabledWDRLevel = (objOptions.m_nCompensationModeAction & IMAGE_CAMERA_COMPENSATION_MODE_ACTION.IMAGE_CAMERA_COMPENSATION_MODE_ACTION_SET) ==
							IMAGE_CAMERA_COMPENSATION_MODE_ACTION.IMAGE_CAMERA_COMPENSATION_MODE_ACTION_SET ? true : false;
						IsEnabledDayNightMode = (objOptions.m_nDayNightModeAction & IMAGE_CAMERA_DAYNIGHT_MODE_ACTION.IMAGE_CAMERA_DAYNIGHT_MODE_ACTION_SET) ==
							IMAGE_CAMERA_DAYNIGHT_MODE_ACTION.IMAGE_CAMERA_DAYNIGHT_MODE_ACTION_SET ? true : false;
						IsEnabledPIrisValue = (objOptions.m_nPIRISPositionAction & IMAGE_CAMERA_EXPOSURE_PARAM_ACTION.IMAGE_CAMERA_EXPOSURE_PARAM_ACTION_SET) ==
													IMAGE_CAMERA_EXPOSURE_PARAM_ACTION.IMAGE_CAMERA_EXPOSURE_PARAM_ACTION_SET ? true : false;

						// The lists are replaced before the current settings are requested, so the
						// settings reply is matched against the new lists.
						LstWDRMode = tempWDRMode;
						LstDayNightMode = tempDayNightMode;

						ImageCamera baseUnit = new ImageCamera();
						baseUnit.Uuid = SelectedCamera.UID;
						baseUnit.ParentUuid = SelectedCamera.ParentUuid;
						configMan.RequestCall(REQ_TYPE.GET_PTZ_IMAGE_SETTING, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { baseUnit });
					}
					break;
				case REQ_TYPE.GET_PTZ_IMAGE_SETTING:
					{
						ImageCamera objCameraImages = (ImageCamera)objReqObj.m_lstData[0];
						// Finds the current mode by its enum name. A name not present in the list
						// gives -1, which leaves the combo unselected. The field is written
						// directly so no SET request is sent.
						selectedWDRModeIdx = LstWDRMode.IndexOf(objCameraImages.m_ImageCameraBacklight.m_nCompensationMode.ToString());
						// A WDR level other than low, middle or high keeps the previous index.
						if (objCameraImages.m_ImageCameraBacklight.m_nWDRLevel == IMAGE_SETTING_LEVEL.IMAGE_SETTING_LEVEL_LOW)
							selectedWDRLevelIdx = 0;
						else if (objCameraImages.m_ImageCameraBacklight.m_nWDRLevel == IMAGE_SETTING_LEVEL.IMAGE_SETTING_LEVEL_MIDDLE)
							selectedWDRLevelIdx = 1;
						else if (objCameraImages.m_ImageCameraBacklight.m_nWDRLevel == IMAGE_SETTING_LEVEL.IMAGE_SETTING_LEVEL_HIGH)
							selectedWDRLevelIdx = 2;
						pIrisValue = (int)objCameraImages.m_ImageCameraExposure.m_nPIRISPosition;
						selectedDayNightModeIdx = LstDayNightMode.IndexOf(objCameraImages.m_ImageCameraDayNight.m_nDayNightMode.ToString());

						RaisePropertyChanged("SelectedWDRModeIdx");
						RaisePropertyChanged("SelectedWDRLevelIdx");
						RaisePropertyChanged("PIrisValue");
						RaisePropertyChanged("SelectedDayNightModeIdx");
						RaisePropertyChanged("IsVisibleCboWDRLevel");
					}
					break;
				case REQ_TYPE.SET_PTZ_IMAGE_SETTING:
					break;
				case REQ_TYPE.GET_PTZ_IMAGE_FOCUS_OPTIONS:
					{
						ImageFocusOptions objFocusOption = (ImageFocusOptions)objReqObj.m_lstData[0];

						IsEnabledFocus = (objFocusOption.m_nFocusAction & IMAGE_FOCUS_ACTION.IMAGE_FOCUS_ACTION_SET) ==
											IMAGE_FOCUS_ACTION.IMAGE_FOCUS_ACTION_SET ? true : false;

						IsEnabledZoom = (objFocusOption.m_nZoomAction & IMAGE_FOCUS_ACTION.IMAGE_FOCUS_ACTION_SET) ==
											IMAGE_FOCUS_ACTION.IMAGE_FOCUS_ACTION_SET ? true : false;
					}
					break;
				case REQ_TYPE.SET_PTZ_IMAGE_FOCUS:
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Runs on the "RequestPIris" message and sends the current pIrisValue as the P-Iris
		/// position. The cast to uint is unchecked, so a negative value would wrap.
		/// </summary>
		private void RequestPIris(Message message)
		{
			ImageCameraExposure objExposure = new ImageCameraExposure();
			objExposure.m_nParameter = IMAGE_CAMERA_EXPOSURE_PARAM.IMAGE_CAMERA_EXPOSURE_PARAM_PIRIS;
			objExposure.m_nPIRISPosition = (uint)pIrisValue;
			ImageCamera baseUnit = new ImageCamera();
			baseUnit.Uuid = SelectedCamera.UID;
			baseUnit.ParentUuid = SelectedCamera.ParentUuid;
			baseUnit.m_ImageCameraExposure = objExposure;

			configMan.RequestCall(REQ_TYPE.SET_PTZ_IMAGE_SETTING, SUB_REQ_TYPE.MESSAGE, new List<BaseObj>() { baseUnit });
		}

		/// <summary>
		/// The first call creates the find view model from the tree roots and opens its window.
		/// Later calls close the open window and reopen one with the same view model, so its state
		/// is kept.
		/// </summary>
		public void FindObjectExcute()
		{
			if(findDialog == null)
			{
				findViewModel = new FindObjectViewModel(assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this));
				findDialog = dialog.ShowWindow(this, findViewModel);
			}
			else
			{
				findDialog.Close();
				findDialog = dialog.ShowWindow(this, findViewModel);
			}
		}
	}
}
