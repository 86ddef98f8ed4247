/*
 * Hosts the layout-editing screen: an XScreen control that shows the edited layout, plus handlers
 * that turn toolbar clicks, tree double-clicks and coordinate edits into XScreen or configuration
 * requests. XScreen and the PanoramaLayoutMediator both send their requests through Request, which
 * hands them to the resolved IConfigurationMan. Panorama creation moves in steps: the setup dialog
 * is filled from the selected layout, a "ReqCreatePanoramaImage" message with a true payload
 * starts the mediator, and the mediator calls back with captures, progress, intermediate images
 * and an end result. The selected layout and PTZ come from the DataContext, which most handlers
 * cast to EditLayoutViewModel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Practices.Unity;
using CommonCustomControlLib;
using System.Threading;
using System.Windows.Threading;
using System.Diagnostics;
using Microsoft.Win32;

using PanoramaLayout;
using XScreenCtrl;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Model;


namespace ConfigurationManager.View
{
    /// <summary>
    /// EditLayoutView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditLayoutView : UserControl
    {
        private readonly IConfigurationMan configMan;
        /// <summary>
        /// Holds only the xScreen control, which the constructor adds. DisplayRatioForm gets this
        /// list through Ref_lstscreen.
        /// </summary>
        List<XScreen> lstXScreen = new List<XScreen>();
        /// <summary>
        /// Process-wide DataCenter instance. GetUserCap uses it to resolve user permissions for
        /// XScreen.
        /// </summary>
        private DataCenter m_DataCenter = DataCenter.GetInstance();
        private CommonMenuControlLib.DisplayRatioForm displayRatioForm;
        private CommonMenuControlLib.MapDisplayRatioForm mapDisplayRatioForm;

        /// <summary>
        /// Drives panorama creation. It sends its requests through Request and calls back into this
        /// view through the delegates set in the constructor.
        /// </summary>
        private PanoramaLayoutMediator panoramaLayoutMediator;

        /// <summary>
        /// The dialog view model that PopupProgressWindow shows. CreatePanoramaImage,
        /// GetProgressInfo and EndCreatePanoramaImage update its status text, progress value and
        /// button states.
        /// </summary>
        public ConfigurationManager.ViewModel.PanoramaProgressViewModel ProgressWindow
        {
            get { return progressWindow; }
            set { progressWindow = value; }
        }

        /// <summary>
        /// Holds the pan/tilt range, interval and FOV values that the setup dialog edits and
        /// CreatePanoramaImage reads. panoramaSetup_click replaces it with a new instance each
        /// time.
        /// </summary>
        public ConfigurationManager.ViewModel.PanoramaSetupViewModel PanoramaSetupViewModel
        {
            get { return panoramaSetupViewModel; }
            set { panoramaSetupViewModel = value; }
        }

        private ConfigurationManager.ViewModel.PanoramaProgressViewModel progressWindow = new ConfigurationManager.ViewModel.PanoramaProgressViewModel();
        private ConfigurationManager.ViewModel.PanoramaSetupViewModel panoramaSetupViewModel = new ConfigurationManager.ViewModel.PanoramaSetupViewModel();
        
        private IDialogService dialog;
        private readonly IMessengerService messenger;

        /// <summary>
        /// Dispatcher of the thread that built the view. Dialogs are queued on it with BeginInvoke
        /// so that they open after the current handler returns.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Camera UID whose video ReqMediaOpen opened last. Guid.Empty means none is open yet.
        /// </summary>
        private Guid nPreOpen = Guid.Empty;
        
        /// <summary>
        /// The order matters: XScreen is initialized before it goes into lstXScreen, and the
        /// mediator and XScreen get their callbacks before any message that could start panorama
        /// work is registered.
        /// </summary>
        public EditLayoutView()
        {
            InitializeComponent();
            this.Name = "EditLayoutView";
            configMan = App.GetContainer().Resolve<IConfigurationMan>();

            // Initializes xScreen with Request as its transport and sets its delegates. Rendering
            // stays off until SetEnabled turns it on.
            InitXScreen();
            lstXScreen.Add(xScreen);

            // The mediator gets the same Request method as XScreen, so both reach the
            // configuration manager in the same way.
            panoramaLayoutMediator = new PanoramaLayoutMediator(Request);
            panoramaLayoutMediator.del_ImageCapture = GetCaptureImage;
            panoramaLayoutMediator.del_RevProgressPanoImage = RecvMidPanoImage;
            panoramaLayoutMediator.del_EndCreatePanoLayout = EndCreatePanoramaImage;
            // XScreen asks through this delegate whether a camera UID differs from the layout's
            // panorama camera.
            xScreen.Dele_GetPanoramaLayoutCamUID = GetPanoramaCamUID;

            messenger = App.GetContainer().Resolve<IMessengerService>();
            // Messenger tokens route payloads to these handlers. ReqMediaOpen expects a Guid,
            // ReqCreatePanoramaImage a bool, and OnPTZControlEvent an EventObj.
            messenger.Messenger.Register<Message>("ReqMediaOpen", ReqMediaOpen);
            messenger.Messenger.Register<Message>("ReqCancelPano", ReqCancelPano);
            messenger.Messenger.Register<Message>("ReqCreatePanoramaImage", new Action<Message>(CreatePanoramaImage));
            messenger.Messenger.Register<Message>("OnPTZControlEvent", OnPTZControlEvent);
            dialog = App.GetContainer().Resolve<IDialogService>();

            // Captured here, on the constructing thread, so that later BeginInvoke calls run on
            // that same thread.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Mediator callback for each intermediate panorama. On success it reloads PanoramaMap.jpg
        /// from the mediator's output folder into xScreen. On failure it does nothing.
        /// </summary>
        public void RecvMidPanoImage(bool bSuccess)
        {
            if (bSuccess)
            {
                string path = panoramaLayoutMediator.GetFilePath();

                xScreen.SetPanoramaMapImage(string.Format("{0}\\PanoramaMap.jpg", path));
                // Holds the calling thread for one second before control returns to the mediator.
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Turns XScreen rendering on or off. lstXScreen[0] is the same xScreen added in the
        /// constructor.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            this.xScreen.IsDoRender = enabled;
            if (this.lstXScreen != null || this.lstXScreen.Count != 0)
                this.lstXScreen[0].IsDoRender = enabled;
        }

        /// <summary>
        /// Mediator callback that grabs the current frame of the tile showing nCamUID. It turns the
        /// frame into a Bitmap, then into a BGRA byte array, and reports the size. The buffer size
        /// assumes 4 bytes per pixel, so a 1920x1080 frame gives 8,294,400 bytes.
        /// </summary>
        public PanoImage GetCaptureImage(Guid nCamUID)
        {
            PanoImage image = new PanoImage();

            int nImgWidth = 0;
            int nImgHeight = 0;
            byte[] captureImage = null; 
            XTile.Tile tile = xScreen.GetTileFromCamUID(nCamUID);
            // The tile fills in width, height and the raw frame bytes through ref parameters.
            tile.GetCaptureImage(ref nImgWidth, ref nImgHeight, ref captureImage);
            System.Drawing.Bitmap bitImage = CommonMenuControlLib.CommonFunction.CopyDataToBitmap(nImgWidth, nImgHeight, captureImage);
            byte[] btFrame = panoramaLayoutMediator.ConvertBGRAImage(bitImage);

            image = new PanoImage
            {
                m_btFrame = btFrame,
                m_nBufferSize = bitImage.Width * bitImage.Height * 4,
                m_nHeight = nImgHeight,
                m_nWidth = nImgWidth
            };

            return image;
        }

        /// <summary>
        /// Mediator callback when creation ends. On success it loads the final PanoramaMap.jpg into
        /// xScreen and resets the progress window to zero, with OK disabled and Cancel enabled.
        /// </summary>
        public void EndCreatePanoramaImage(bool bSuccess)
        {
            if (bSuccess)
            {
                string path = panoramaLayoutMediator.GetFilePath();

                xScreen.SetPanoramaMapImage(string.Format("{0}\\PanoramaMap.jpg", path));
                ProgressWindow.ProgressValue = 0;
                ProgressWindow.OKBtnIsEnabled = false;
                ProgressWindow.CancelBtnIsEnabled = true;
            }
        }

        /// <summary>
        /// Returns false only when uid is the panorama camera stored on the selected layout, and
        /// true for any other camera.
        /// </summary>
        public bool GetPanoramaCamUID(Guid uid)
        {
            Layout EditingLayout = (Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit);
            if (EditingLayout.m_PanoramaInfo.m_nPanoramaCamGUID == uid)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Opens the panorama setup dialog for the selected PTZ. With no PTZ selected it shows a
        /// warning instead and stops.
        /// </summary>
        private void panoramaSetup_click(object sender, RoutedEventArgs e)
        {
            UnitModel ptz = ((EditLayoutViewModel)DataContext).SelectedPTZ;

            if (ptz == null)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_PTZ_SCAN");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(DataContext, vm);
                return;
            }

            Layout EditingLayout = (Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit);
            // A new view model preloaded with the layout's stored panorama values, so the dialog
            // opens showing the last saved settings.
            PanoramaSetupViewModel = new PanoramaSetupViewModel();
            PanoramaSetupViewModel.PanStart = EditingLayout.m_PanoramaInfo.m_nStartPanAngle;
            PanoramaSetupViewModel.PanEnd = EditingLayout.m_PanoramaInfo.m_nEndPanAngle;
            PanoramaSetupViewModel.TiltStart = EditingLayout.m_PanoramaInfo.m_nStartTiltAngle;
            PanoramaSetupViewModel.TiltEnd = EditingLayout.m_PanoramaInfo.m_nEndTiltAngle;
            PanoramaSetupViewModel.PanInterval = EditingLayout.m_PanoramaInfo.m_nPanMoveValue;
            PanoramaSetupViewModel.TiltInterval = EditingLayout.m_PanoramaInfo.m_nTiltMoveValue;
            PanoramaSetupViewModel.PanFov = EditingLayout.m_PanoramaInfo.m_fHorFov;
            PanoramaSetupViewModel.TiltFov = EditingLayout.m_PanoramaInfo.m_fVerFov;

            // Queued so that the modal dialog opens after this click handler has finished.
            mainThreadDispatcher.BeginInvoke(new System.Action(() =>
            {
                PopupPanoramaSettingInfoWindow();
            }));
        }

        /// <summary>
        /// Handles "ReqCreatePanoramaImage". Either way, the setup values are copied into the
        /// selected layout's panorama info. Only a true payload then builds a separate Layout,
        /// starts creation and shows the progress dialog.
        /// </summary>
        public void CreatePanoramaImage(Message message)
        {
            if ((bool)message.Payload)
            {
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nStartPanAngle = PanoramaSetupViewModel.PanStart;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nEndPanAngle = PanoramaSetupViewModel.PanEnd;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nStartTiltAngle = PanoramaSetupViewModel.TiltStart;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nEndTiltAngle = PanoramaSetupViewModel.TiltEnd;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nPanMoveValue = PanoramaSetupViewModel.PanInterval;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nTiltMoveValue = PanoramaSetupViewModel.TiltInterval;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_fHorFov = PanoramaSetupViewModel.PanFov;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_fVerFov = PanoramaSetupViewModel.TiltFov;
                
                // The PTZ chosen in the view model becomes the panorama camera of the new layout.
                UnitModel ptz = ((EditLayoutViewModel)DataContext).SelectedPTZ;

                // A separate Layout goes to the mediator. It carries the same settings and the
                // Uuid of the edited layout, so the edited object itself is not passed.
                Layout newLayout = new Layout();
                newLayout.m_PanoramaInfo.m_nStartPanAngle = PanoramaSetupViewModel.PanStart;
                newLayout.m_PanoramaInfo.m_nEndPanAngle = PanoramaSetupViewModel.PanEnd;
                newLayout.m_PanoramaInfo.m_nStartTiltAngle = PanoramaSetupViewModel.TiltStart;
                newLayout.m_PanoramaInfo.m_nEndTiltAngle = PanoramaSetupViewModel.TiltEnd;
                newLayout.m_PanoramaInfo.m_nPanMoveValue = PanoramaSetupViewModel.PanInterval;
                newLayout.m_PanoramaInfo.m_nTiltMoveValue = PanoramaSetupViewModel.TiltInterval;
                newLayout.m_PanoramaInfo.m_fHorFov = PanoramaSetupViewModel.PanFov;
                newLayout.m_PanoramaInfo.m_fVerFov = PanoramaSetupViewModel.TiltFov;

                // Tells the mediator whether the pan range was typed by hand.
                bool bManual = panoramaSetupViewModel.IsManualInputForPan;

                newLayout.m_PanoramaInfo.m_nPanoramaCamGUID = ptz.UID;
                newLayout.Uuid = ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).Uuid;

                /// 파노라마 등록 시 PTZ 타일 해상도 변경.
                TileStatus stTileStatus =  xScreen.GetTileStatusFromCamUID(newLayout.m_PanoramaInfo.m_nPanoramaCamGUID); 

                // Prepares the output path for this layout before creation starts.
                PanoramaLayoutMediator.PanoramaInfoErrorCode errorCode = panoramaLayoutMediator.SetCreatePanoramaPath(newLayout, bManual);                

                // Puts the progress window into its running state: zero progress, only Cancel
                // enabled, and the "created" status text.
                ProgressWindow.ProgressValue = 0;
                ProgressWindow.OKBtnIsEnabled = false;
                ProgressWindow.CancelBtnIsEnabled = true;
                ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_LAYOUT_CREATED");

                // Creation uses the capture size of the PTZ tile, taken from the tile status read
                // above.
                panoramaLayoutMediator.StartCreatePanoramaLayout(newLayout, stTileStatus.m_nImgWidth, stTileStatus.m_nImgHeight);

                mainThreadDispatcher.BeginInvoke(new System.Action(() =>
                {
                    PopupProgressWindow();
                }));

                // Progress reports go to GetProgressInfo through this delegate. It is assigned
                // after creation has been started.
                panoramaLayoutMediator.del_SendProgressInfo = GetProgressInfo;
            }
            else
            {
                                            ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nStartPanAngle = PanoramaSetupViewModel.PanStart;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nEndPanAngle = PanoramaSetupViewModel.PanEnd;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nStartTiltAngle = PanoramaSetupViewModel.TiltStart;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nEndTiltAngle = PanoramaSetupViewModel.TiltEnd;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nPanMoveValue = PanoramaSetupViewModel.PanInterval;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_nTiltMoveValue = PanoramaSetupViewModel.TiltInterval;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_fHorFov = PanoramaSetupViewModel.PanFov;
                ((Layout)(((EditLayoutViewModel)DataContext).SelectedLayout.Unit)).m_PanoramaInfo.m_fVerFov = PanoramaSetupViewModel.TiltFov;
            }
        }

        /// <summary>
        /// Turns a mediator progress report into localized status text and button states. A null
        /// report is only logged. Percent text is built as "(45%)" for nPerProgress 45, and the add
        /// stage appends "( 3/12)" for image 3 of 12.
        /// </summary>
        public void GetProgressInfo(PanoProgressInfo panoProgInfo)
        {
            if (panoProgInfo == null)
            {
                Debug.WriteLine("EditLayoutView::GetProgrssInfo(panoProgInfo is NULL)");
                return;
            }

            if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.NONE)
            {
                string percentText = "(" + panoProgInfo.nPerProgress + "%)";

                if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.BGR_STAGE)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_FOCAL_CALCULATING");
                }
                else if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.ADD_IAMGE_STAGE)
                {
                    string imageCountText = "( " + panoProgInfo.nCurrentImageIndex + "/" + panoProgInfo.nTotalImageCount + ")";
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_ADDING_IMAGES") + imageCountText;
                }
                else if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.STICH_STAGE)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_CREATING_IMAGES");
                }
                else if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.CREATE_STAGE)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_IMAGE_CREATED");
                    ProgressWindow.OKBtnIsEnabled = true;
                    ProgressWindow.CancelBtnIsEnabled = false;
                }

                // Progress bar and percent text change only for reports without an error.
                ProgressWindow.ProgressPercentage = percentText;
                ProgressWindow.ProgressValue = panoProgInfo.nPerProgress;
            }
            else
            {
                if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.BGR_ERR)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_FOCAL_LENGTH_CALCULATE_FAIL");
                }
                else if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.INIT_ERR)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_INIT_PANORAMA_FAIL");
                }
                else if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.ADD_IMAGE_ERR)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_ADD_IMAGE_FAIL");
                }
                else if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.CREATE_ERR)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_GET_PANORAMA_IMAGE_FAIL");
                }

                ProgressWindow.CancelBtnIsEnabled = false;
                ProgressWindow.OKBtnIsEnabled = true;
            }
        }

        /// <summary>
        /// Shows the requested camera's video in the panorama layout tile. Any camera opened
        /// earlier through this handler is closed first, so at most one is kept open this way.
        /// </summary>
        public void ReqMediaOpen(Message message)
        {
            Guid nCamUID = (Guid)(message.Payload);

            if (nPreOpen != Guid.Empty)
            {
                xScreen.MediaClose_WithCamUID(nPreOpen);
            }

            nPreOpen = nCamUID;

            xScreen.SetPanoramaLayoutVideoTile(nCamUID);
        }

        /// <summary>
        /// Handles "ReqCancelPano" by stopping the mediator's panorama creation.
        /// </summary>
        public void ReqCancelPano(Message message)
        {
            panoramaLayoutMediator.StopCreatePanoramaLayout();
        }

        private void PopupProgressWindow()
        {
            dialog.ShowDialog(DataContext, ProgressWindow);
        }

        private void PopupPanoramaSettingInfoWindow()
        {
            dialog.ShowDialog(DataContext, PanoramaSetupViewModel);
        }

        /// <summary>
        /// Passes a response from the configuration side to the mediator.
        /// </summary>
        public void OnResponse(RequestObj ResObj)
        {
            panoramaLayoutMediator.OnResponse(ResObj);
        }
        
        /// <summary>
        /// Base handling runs first. The Delete key is then forwarded to XScreen.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Del 키 
            if (e.Key == Key.Delete)
            {
                xScreen.XScreen_DeleteKeyDown();
            }
        }
        /// <summary>
        /// Sends XScreen an UPDATE_TREE event with the UT_NAME subcommand, so that it refreshes the
        /// names it shows.
        /// </summary>
        public void OnChangeLanguage(Message message)
        {
            EventObj t_Event = new EventObj();
            t_Event.m_nCommand = EVENT_TYPE.UPDATE_TREE;
            t_Event.m_nSubCommand = SUB_EVENT_TYPE.UT_NAME;

            xScreen.Evt_UpdateObject(t_Event);
        }

        /// <summary>
        /// Sets up XScreen in config mode with Request as its transport, the layout tile limit and
        /// a message callback. Rendering starts off.
        /// </summary>
        public void InitXScreen()
        {
            xScreen.Initialize(2, 0, Request, Layout.MAX_TILE, SCREEN_TYPE.CONFIG, MAN_TYPE.NET, CMCommUtil.ShowMessageForXscreen);
            xScreen.DeleChangeIconName = ChangeIconName;
            xScreen.DeleGetGpsData = OnGetGpsData;
            xScreen.IsDoRender = false;
            
            // Passes the current XScreen parameters back unchanged, except the device-name
            // setting, which comes from App, and the last argument, which is false.
            xScreen.SetParam(xScreen.Params.nDisplayOSD,
                                     xScreen.Params.nDateFormat,
                                     xScreen.Params.nTimeFormat,
                                     App.GetUseDeviceName(),
                                     xScreen.Params.bKeepAspectRatio,
                                     xScreen.Params.nEventSingleMode,
                                     xScreen.Params.nLowProfileTileNum,
                                     xScreen.Params.nFullDecTileNum,
                                     xScreen.Params.nDeblockingTileNum,
                                     xScreen.Params.nBufferingSec,
                                     false);
            xScreen.DeleGetUserCap = GetUserCap;
        }

        /// <summary>
        /// XScreen delegate that returns the permission of the parent user of nUID, looked up in
        /// DataCenter.
        /// </summary>
        private USER_CAP GetUserCap(Guid nUID)
        {
            return m_DataCenter.FindParentUserPermission(nUID);
        }

        /// <summary>
        /// Disposes XScreen. The control is not usable afterwards.
        /// </summary>
        public void CloseView()
        {
            xScreen.Dispose();
        }

        /// <summary>
        /// 실제 값이 전송이 이루어지는 곳
        /// </summary>
        public int Request(ref RequestObj ReqObj)
        {
          return  configMan.RequestCall(ReqObj);
        }

        /// <summary>
        /// Screen Devision Button Clicked
        /// </summary>
        private void ScreenDevision_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(EditLayoutViewModel) &&
                ((EditLayoutViewModel)this.DataContext).SelectedLayout != null)
            {
                Layout selectedLayout = (Layout)((EditLayoutViewModel)this.DataContext).SelectedLayout.Unit;
                if (selectedLayout != null)
                {
                    if (SCREEN_MODE.SCREEN_MODE_GRAPHICAL == selectedLayout.m_nScreenMode)
                    {
                        this.displayRatioForm = new CommonMenuControlLib.DisplayRatioForm();
                        this.displayRatioForm.SetScreenMode(SCREEN_MODE.SCREEN_MODE_GRAPHICAL);
                        // The form receives the list that holds xScreen and the current pattern,
                        // so that it can read and change the tile division.
                        this.displayRatioForm.Ref_lstscreen = lstXScreen;
                        this.displayRatioForm.ConnectOnNotifySelectedTileStatus();
                        this.displayRatioForm.SetCurrentLayoutPattern(xScreen.nLayoutType);
                        this.displayRatioForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        // Places the form at the bottom-right corner of the button, in screen
                        // coordinates.
                        System.Windows.Point actualPoint = btnScreenDivision.PointToScreen(
                                    new System.Windows.Point(btnScreenDivision.ActualWidth, btnScreenDivision.ActualHeight));
                        this.displayRatioForm.Top = (int)(actualPoint.Y);
                        this.displayRatioForm.Left = (int)(actualPoint.X);
                        this.displayRatioForm.Show();
                    }
                    else if (selectedLayout.m_nScreenMode == SCREEN_MODE.SCREEN_MODE_MAP ||
                        selectedLayout.m_nScreenMode == SCREEN_MODE.SCREEN_MODE_AR ||
                        selectedLayout.m_nScreenMode == SCREEN_MODE.SCREEN_MODE_IPTV)
                    {
                        this.mapDisplayRatioForm = new CommonMenuControlLib.MapDisplayRatioForm();

                        this.mapDisplayRatioForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        System.Windows.Point actualPoint = btnScreenDivision.PointToScreen(
                                    new System.Windows.Point(btnScreenDivision.ActualWidth, btnScreenDivision.ActualHeight));
                        this.mapDisplayRatioForm.Top = (int)(actualPoint.Y);
                        this.mapDisplayRatioForm.Left = (int)(actualPoint.X);

                        this.mapDisplayRatioForm.ActivateMapDisplayRatio(xScreen);
                        this.mapDisplayRatioForm.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Map Link 클릭(XScreen이랑 Connect)
        /// </summary>
        private void AddLink_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(EditLayoutViewModel) &&
                ((EditLayoutViewModel)this.DataContext).SelectedMapLink != null)
            {
                Layout Unit = (Layout)((EditLayoutViewModel)this.DataContext).SelectedMapLink.Unit;
                MapLayout requestLayout = new MapLayout();
                requestLayout.m_MapObjectType = MAP_OBJECT_TYPE.MAP_OBJECT_LINK;
                requestLayout.m_strName = "Map Link";
                requestLayout.Obj = Unit;
                requestLayout.m_LinkedUuid = Unit.Uuid;
                requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_ADD;

                xScreen.RequestMapSet(requestLayout);
            }
        }

        private OpenFileDialog OpenFileDlg;

        /// <summary>
        /// Map 이미지 불러오기(XScreen이랑 Connect)
        /// </summary>
        private void AddIMG_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDlg = new OpenFileDialog();
            OpenFileDlg.Title = "Add Map";
            OpenFileDlg.Filter = "JPEG, BMP, PNG, TIFF, X|*.jpg;*.bmp;*.png;*.tif;*.x";
            // With DereferenceLinks off, a shortcut is returned as the shortcut file itself.
            // OpenFileDlg_FileOk then rejects it.
            OpenFileDlg.DereferenceLinks = false;
            OpenFileDlg.FileOk += new System.ComponentModel.CancelEventHandler(this.OpenFileDlg_FileOk);
            OpenFileDlg.Multiselect = false;

            if (true == OpenFileDlg.ShowDialog().Value)
            {
                MapLayout requestLayout = new MapLayout();
                requestLayout.m_strPicFilePath = OpenFileDlg.FileName;
                requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_IMAGE_PATH_NAME;

                xScreen.RequestMapSet(requestLayout);
            }
        }

        /// <summary>
        /// Keeps the dialog open when the chosen file ends in .url or .lnk, compared without regard
        /// to case.
        /// </summary>
        private void OpenFileDlg_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string strExt = System.IO.Path.GetExtension(OpenFileDlg.FileName);

            if (String.Compare(strExt, ".url", true) == 0 || String.Compare(strExt, ".lnk", true) == 0)
                e.Cancel = true;
        }

        /// <summary>
        /// Saves the selected layout through a LAYOUT_EDIT SET request. Except for composite
        /// layouts, the layout is first filled from XScreen's current state.
        /// </summary>
        public void Apply_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(EditLayoutViewModel) &&
                ((EditLayoutViewModel)this.DataContext).SelectedLayout != null)
            {
                EditLayoutViewModel viewModel = this.DataContext as EditLayoutViewModel ;

                Layout Unit = (Layout)viewModel.SelectedLayout.Unit;

                if (Unit.m_nScreenMode != SCREEN_MODE.SCREEN_MODE_COMPOSITE)
                {
                    CMCommUtil.SetLayoutInfoByXScreen(ref Unit, xScreen);
                }

                // For a composite layout, each child layout whose ownership differs from the
                // parent's is changed in place. A copy of it is also queued for the request.
                List<BaseObj> lstBaseObj = new List<BaseObj>();
                if (Unit.m_nScreenMode == SCREEN_MODE.SCREEN_MODE_COMPOSITE)
                {
                    if (viewModel.SelectedLayout != null)
                    {
                        for (int i=0; i<viewModel.SelectedOriginLayout.Children.Count; i++)
                        {
                            UnitModel childUnit = (UnitModel)viewModel.SelectedOriginLayout.Children[i];
                            if (childUnit != null)
                            {
                                Layout childLayout = childUnit.Unit as Layout;
                                if(childLayout !=null)
                                {
                                    if (childLayout.m_nOwnerShip != Unit.m_nOwnerShip)
                                    {
                                        childLayout.m_nOwnerShip = Unit.m_nOwnerShip;
                                        UnitModel newModel = childUnit.Copy();
                                        newModel.Parent = childUnit.Parent;
                                        ((Layout)newModel.Unit).m_nOwnerShip = Unit.m_nOwnerShip;
                                        lstBaseObj.Add((Layout)newModel.Unit);
                                    }
                                }
                            }
                        }
                    }
                }

                // The parent layout always goes first. Any changed children follow it, for example
                // [parent, child1, child2].
                if (lstBaseObj.Count > 0)
                {
                    lstBaseObj.Insert(0, Unit);
                    configMan.RequestCall(CommonLib.REQ_TYPE.SET, CommonLib.SUB_REQ_TYPE.LAYOUT_EDIT, lstBaseObj);
                }
                else
                {
                    configMan.RequestCall(CommonLib.REQ_TYPE.SET, CommonLib.SUB_REQ_TYPE.LAYOUT_EDIT, new List<BaseObj> { Unit });
                }

                (this.DataContext as EditLayoutViewModel).RefreshView();
            }
        }

        /// <summary>
        /// Double-clicking a selected tree item opens video in empty tiles: one multicast stream
        /// for a camera, or one for each camera child of a recorder. Marking the event handled
        /// keeps it from bubbling to parent items.
        /// </summary>
        private void OnTreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            TreeViewItem item = args.Source as TreeViewItem;
            if(item != null)
            {
                if(item.IsSelected)
                {
                    UnitModel model = (UnitModel)item.Header;
                    if(model != null)
                    {
                        if(model.UnitType == typeof(Camera))
                        {
                            List<MediaReq> MediaReqList = new List<MediaReq>();
                            MediaReq newMediaReq = new MediaReq();
                            newMediaReq.Uuid = model.UID;
                            newMediaReq.m_nStreamType = STREAM_TYPE.STREAM_TYPE_MULTICAST;
                            MediaReqList.Add(newMediaReq);
                            xScreen.MediaOpen_FromEmptyTile(ref MediaReqList, false, false);
                        }
                        else if(model.UnitType == typeof(Recorder))
                        {
                            // Nothing is opened for a recorder when the screen mode has the AR
                            // flag set.
                            if( ( xScreen.nScreenMode & SCREEN_MODE.SCREEN_MODE_AR ) == SCREEN_MODE.SCREEN_MODE_AR )
                                return;
                            
                            List<MediaReq> MediaReqList = new List<MediaReq>();
                            foreach(UnitModel child in model.Children)
                            {
                                if(child.UnitType == typeof(Camera))
                                {
                                    MediaReq newMediaReq = new MediaReq();
                                    newMediaReq.Uuid = child.UID;
                                    newMediaReq.m_nStreamType = STREAM_TYPE.STREAM_TYPE_MULTICAST;
                                    MediaReqList.Add(newMediaReq);
                                }
                            }
                            xScreen.MediaOpen_FromEmptyTile(ref MediaReqList, false, false);
                        }
                    }
                    args.Handled = true;
                }
            }
        }

        /// <summary>
        /// On logout, XScreen is reset to a new graphical layout with PATTERN1.
        /// </summary>
        public void OnLogoutResponse(Message message)
        {
            Layout lay = new Layout();
            lay.m_nPattern = LAYOUT_PATTERN.PATTERN1;
            lay.m_nScreenMode = SCREEN_MODE.SCREEN_MODE_GRAPHICAL;
            xScreen.SetLayout(lay, false);
        }


        //Map Icon
        private void IconSetting_Click(object sender, RoutedEventArgs e)
        {
            // Asks XScreen for the current icon data with MAP_ICON_UPDATE. The returned MapLayout
            // feeds the settings dialog.
            MapLayout reqLayout = new MapLayout();
            reqLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_ICON_UPDATE;
            reqLayout = (MapLayout)xScreen.RequestMapSet(reqLayout);

            MapIconSettingViewModel vmMapIconSetting = new MapIconSettingViewModel(reqLayout);
            MapIconSettingView mapIconSettingView = new MapIconSettingView();
            mapIconSettingView.DataContext = vmMapIconSetting;

            System.Windows.Point wPoint = btnIconSetting.PointToScreen(
                                                new System.Windows.Point(btnIconSetting.ActualWidth, btnIconSetting.ActualHeight));
            mapIconSettingView.WindowStartupLocation = WindowStartupLocation.Manual;
            mapIconSettingView.Top = (int)wPoint.Y;
            mapIconSettingView.Left = (int)wPoint.X;

            // Only a confirmed dialog sends the edited layout back, with MAP_ICON_NAME_SET.
            if (true == mapIconSettingView.ShowDialog().Value)
            {
                vmMapIconSetting.mapLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_ICON_NAME_SET;
                xScreen.RequestMapSet(vmMapIconSetting.mapLayout);
            }
        }

        /// <summary>
        /// Adds an icon with a title to the map. Null name or path become empty strings before the
        /// request is built.
        /// </summary>
        private void AddIcon_Click(object sender, RoutedEventArgs e)
        {
            MapAddIconViewModel vmMapAddIcon = new MapAddIconViewModel();
            MapAddIconView mapAddIconView = new MapAddIconView();
            mapAddIconView.DataContext = vmMapAddIcon;

            System.Windows.Point wPoint = btnIconAdd.PointToScreen(
                                                new System.Windows.Point(btnIconAdd.ActualWidth, btnIconAdd.ActualHeight));
            mapAddIconView.WindowStartupLocation = WindowStartupLocation.Manual;
            mapAddIconView.Top = (int)wPoint.Y;
            mapAddIconView.Left = (int)wPoint.X;

            if (true == mapAddIconView.ShowDialog().Value)
            {
                string name = vmMapAddIcon.Name;
                string path = vmMapAddIcon.Path;

                if (name == null) name = "";
                if (path == null) path = "";

                MapLayout requestLayout = new MapLayout();
                requestLayout.m_MapObjectType = MAP_OBJECT_TYPE.MAP_OBJECT_ICON_AND_TITLE;
                requestLayout.m_strName = name;
                requestLayout.m_strPicFilePath = path;
                requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_ADD;

                xScreen.RequestMapSet(requestLayout);
            }
        }

        /// <summary>
        /// XScreen delegate for renaming an icon. It returns the edited name on OK and the old name
        /// on cancel.
        /// </summary>
        private string ChangeIconName(string oldName)
        {
            MapAddIconViewModel vmMapAddIcon = new MapAddIconViewModel();
            vmMapAddIcon.Name = oldName;
            MapChangeIconNameView mapChangeIconNameView = new MapChangeIconNameView();
            mapChangeIconNameView.DataContext = vmMapAddIcon;

            mapChangeIconNameView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            string name = string.Empty;
            if (true == mapChangeIconNameView.ShowDialog().Value)
            {
                name = vmMapAddIcon.Name;
            }
            else
            {
                name = oldName;
            }

            return name;
        }

        /// <summary>
        /// XScreen delegate that passes GPS data from a map object to the view model. It is ignored
        /// when the DataContext is not an EditLayoutViewModel.
        /// </summary>
        private void OnGetGpsData(Guid Id,
                                  MAP_COORD_TYPE nMapCoordType,
                                  bool bEast, float lonDo, float lonBun, float lonCho,
                                  bool bNorth, float latDon, float latBun, float latCho)
        {
            if (this.DataContext != null)
            {
                EditLayoutViewModel layoutViewModel = this.DataContext as EditLayoutViewModel;
                if (layoutViewModel != null)
                {
                    layoutViewModel.OnGetGpsData(Id, nMapCoordType,
                                                 bEast, lonDo, lonBun, lonCho, 
                                                 bNorth, latDon, latBun, latCho);
                }
            }
        }

        /// <summary>
        /// 좌표 변경 시 Set
        /// </summary>
        private void CoordinateSettingUI_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                EditLayoutViewModel layoutViewModel = this.DataContext as EditLayoutViewModel;
                if (layoutViewModel != null)
                {
                    Guid Id = System.Guid.Empty;
                    MAP_COORD_TYPE nMapCoordType = MAP_COORD_TYPE.COORD_EAST_NORTH;
                    bool bEast = false;
                    float lonDo = 0.0f;
                    float lonBun = 0.0f;
                    float lonCho = 0.0f;
                    bool bNorth = false;
                    float latDon = 0.0f;
                    float latBun = 0.0f;
                    float latCho = 0.0f;
                    layoutViewModel.GetGpsDataFromViewModel(ref Id, ref nMapCoordType,
                                                            ref bEast, ref lonDo, ref lonBun, ref lonCho,
                                                            ref bNorth, ref latDon, ref latBun, ref latCho);

                    if (Id != System.Guid.Empty)
                    {
                        float Longitude = 0.0f;
                        float Latitude = 0.0f;
                        // Degrees, minutes and seconds are summed into decimal degrees. For
                        // example, 127, 30, 36 gives 127 + 0.5 + 0.01 = 127.51. West and south
                        // turn the value negative.
                        if (nMapCoordType == MAP_COORD_TYPE.COORD_EAST_NORTH)
                        {
                            Longitude = lonDo + lonBun / 60.0f + lonCho / 3600.0f;
                            Latitude = latDon + latBun / 60.0f + latCho / 3600.0f;
                            
                            if (bEast == false)
                                Longitude *= -1.0f;
                            if (bNorth == false)
                                Latitude *= -1.0f;
                        }
                        else if (nMapCoordType == MAP_COORD_TYPE.COORD_XY)
                        {
                            Longitude = lonDo;
                            Latitude = latDon;
                        }

                        MapLayout requestLayout = new MapLayout();
                        requestLayout.Uuid = Id;
                        requestLayout.Logitude = Longitude;
                        requestLayout.Latitude = Latitude;
                        requestLayout.m_nMapCoordType = nMapCoordType;
                        requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_LAT_LON;

                        xScreen.RequestMapSet(requestLayout);
                    }
                }
            }
        }

        /// <summary>
        /// Sends MAP_SETUP_WALL_START to XScreen.
        /// </summary>
        private void SetCoordinate_Click(object sender, RoutedEventArgs e)
        {
            MapLayout requestLayout = new MapLayout();
            requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_WALL_START;

            xScreen.RequestMapSet(requestLayout);
        }
        /// <summary>
        /// Sends MAP_SETUP_WALL_PLACE to XScreen.
        /// </summary>
        private void SetWall_Click(object sender, RoutedEventArgs e)
        {
            MapLayout requestLayout = new MapLayout();
            requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_WALL_PLACE;

            xScreen.RequestMapSet(requestLayout);
        }

        /// <summary>
        /// Sends MAP_SETUP_WALL_END to XScreen.
        /// </summary>
        private void CompleteCoordinate_Click(object sender, RoutedEventArgs e)
        {
            MapLayout requestLayout = new MapLayout();
            requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_WALL_END;

            xScreen.RequestMapSet(requestLayout);
        }

        /// <summary>
        /// Sends MAP_SETUP_WALL_END to XScreen.
        /// </summary>
        private void CompleteWall_Click(object sender, RoutedEventArgs e)
        {
            MapLayout requestLayout = new MapLayout();
            requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_WALL_END;

            xScreen.RequestMapSet(requestLayout);
        }

        /// <summary>
        /// Passes a PTZ control event to XScreen. Payloads that are not EventObj are ignored.
        /// </summary>
        public void OnPTZControlEvent(Message message)
        {
            EventObj Evt = message.Payload as EventObj;
            if (Evt != null)
            {
                if (xScreen != null)
                    xScreen.OnEvent(Evt);
            }
        }

        /// <summary>
        /// The radio button's Tag chooses the mode: "XY" switches XScreen to XY coordinates, and
        /// any other tag switches it to east/north.
        /// </summary>
        private void CoordinateModeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (((RadioButton)sender).Tag.ToString() == "XY")
            {
                MapLayout requestLayout = new MapLayout();
                requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_COORD_MODE_CHANGE;
                requestLayout.m_nMapCoordType = MAP_COORD_TYPE.COORD_XY;

                xScreen.RequestMapSet(requestLayout);
            }
            else
            {
                MapLayout requestLayout = new MapLayout();
                requestLayout.m_MapCommand = MAP_SETUP_COMMAND.MAP_SETUP_COORD_MODE_CHANGE;
                requestLayout.m_nMapCoordType = MAP_COORD_TYPE.COORD_EAST_NORTH;

                xScreen.RequestMapSet(requestLayout);
            }
        }
    }
}
