/*
 * Tracks which configuration screen the main window shows, runs a one-minute watchdog on the
 * loading flag, and handles logout and application exit. Menu choices arrive as messenger messages
 * whose string-array payload names a menu at index 1. ChangeConfigView maps that name to a shared
 * screen view model. If the current screen has unapplied changes it asks the user first, then
 * stops the old screen and starts the new one. EasyGuideExecute sets isModeChanging so that prompt
 * is skipped while it drives the menu itself. CloseView, Exit and SetLogInUser share m_bLogoutIng
 * to decide whether closing the window asks for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using System.Windows;

using CommonLib;


namespace ConfigurationManager.ViewModel
{
    class MainWindowViewModel : ObservableObject, IMainWindowViewModel
    {
        #region private members
        /// <summary>
        /// Used only in the constructor, to register the message handlers that drive screen
        /// switching, full-screen, loading and dev-option state.
        /// </summary>
        private IMessengerService messenger;
        private IDialogService dialog;
        private HeaderViewModel headerViewModel;
        private MainMenuViewModel mainMenuViewModel;
        /// <summary>
        /// The screen currently shown. It is null before the first menu message and again after
        /// Exit. ChangeConfigView compares it by runtime type to decide whether a switch is needed.
        /// </summary>
        private ConfigViewModel selectedConfigViewModel;
        /// <summary>
        /// Set by SetInterface and replaced in Exit by the instance resolved from the container.
        /// MainWindowCloseExecute calls RequestCall on it before Exit runs, so one of those must
        /// have set it first.
        /// </summary>
        private IConfigurationMan configMan;
        /// <summary>
        /// Captured in the constructor so the deferred menu reselection in ChangeConfigView is
        /// queued on the dispatcher of the thread that built this object.
        /// </summary>
        private System.Windows.Threading.Dispatcher mainThreadDispatcher;
        /// <summary>
        /// True only while EasyGuideExecute runs. While it is set, ChangeConfigView switches
        /// screens without asking about unapplied changes.
        /// </summary>
        private bool isModeChanging = false;
        /// <summary>
        /// Starts as true. PopOptionExecute opens the option dialog only while this is true.
        /// </summary>
        private bool isAdminUser = true;
        /// <summary>
        /// Holds the bool payload of the last LayoutFullScreen message. It starts as true.
        /// </summary>
        private bool isUnCheckedFullScreen = true;

        /// <summary>
        /// A one-shot watchdog that turns IsLoading back off if nothing else clears it within the
        /// interval set in the constructor.
        /// </summary>
        private System.Timers.Timer timer;
        #endregion

        #region constructor
        /// <summary>
        /// Wires the loading watchdog, resolves the header and menu view models from the
        /// application container, and registers every messenger handler. The screen view models
        /// themselves are not created here; they come from each type's Instance property when first
        /// used.
        /// </summary>
        public MainWindowViewModel(IMessengerService messenger, IDialogService dialog)
        {
            this.messenger = messenger;
            this.dialog = dialog;
            // CurrentDispatcher returns the dispatcher of the thread running this constructor, so
            // the object is expected to be built on the UI thread.
            mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            timer = new System.Timers.Timer();
            // 60000 ms is 60 seconds. With AutoReset false, Elapsed fires once per Start and does
            // not repeat.
            timer.Interval = 60000;
            timer.AutoReset = false;
            // System.Timers.Timer raises Elapsed on a thread-pool thread when no
            // SynchronizingObject is set, so this IsLoading assignment, the timer Stop and the
            // property-change notification all run on that thread.
            timer.Elapsed += (o,t) => IsLoading = false;

            var container = App.GetContainer();

            // The header and menu view models come from the Unity container. SetLogInUser and the
            // menu lookups in ChangeConfigView and EasyGuideExecute rely on these instances.
            this.headerViewModel = container.Resolve<HeaderViewModel>();
            this.mainMenuViewModel = container.Resolve<MainMenuViewModel>();

            // The payload must be a string array, and only its second element is read. For
            // example, a payload of {"x","Preset"} switches to PresetViewModel. A non-array
            // payload, or an array with fewer than two elements, is ignored.
            this.messenger.Messenger.Register<Message>("ChangeConfigView", x =>
            {
                if (!(x.Payload is string[]))
                    return;

                if ( ((string[])x.Payload).Length > 1 )
                    ChangeConfigView(((string[])x.Payload)[1]);
            });

            // Handled exactly like ChangeConfigView: the second element of a string-array payload
            // selects the screen, and other payloads are ignored.
            this.messenger.Messenger.Register<Message>("OnLogoutEvent", x =>
            {
                if (!(x.Payload is string[]))
                    return;

                if (((string[])x.Payload).Length > 1)
                    ChangeConfigView(((string[])x.Payload)[1]);
            });

            // LayoutFullScreen and DoLoading cast the payload straight to bool. A payload of any
            // other type throws InvalidCastException inside the handler.
            this.messenger.Messenger.Register<Message>("LayoutFullScreen", LayoutFullScreen);
            this.messenger.Messenger.Register<Message>("DoLoading", m=> IsLoading = (bool)m.Payload);

            // Mirrors the sender's in-progress flag into IsInProgressDevOption so the view can
            // bind to it.
            this.messenger.Messenger.Register<Message>("EvtIsInProgressDevOption", EvtIsInProgressDevOption);
        }
        #endregion

        #region public property
        protected bool isLoading = false;
        /// <summary>
        /// Turns the loading indicator on or off. Setting it to true starts the one-minute timer
        /// and setting it to false stops it. An indicator left on therefore clears itself after 60
        /// seconds unless a DoLoading false message arrives first.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                RaisePropertyChanged("IsLoading");

                if(value)
                {
                    timer.Start();                    
                }
                else
                {
                    timer.Stop();
                }
            }
        }
        /// <summary>
        /// Resolved once in the constructor. The setter only replaces the field and raises no
        /// property-change notification.
        /// </summary>
        public HeaderViewModel HeaderViewModel
        {
            get { return headerViewModel; }
            set
            {
                headerViewModel = value;
            }
        }
        public MainMenuViewModel MainMenuViewModel
        {   
            get { return mainMenuViewModel; }
            set
            {
                mainMenuViewModel = value;
            }
        }

        /// <summary>
        /// Written only by ChangeConfigView and Exit. The notification lets the view swap its
        /// content to the newly selected screen.
        /// </summary>
        public ConfigViewModel SelectedConfigViewModel
        {
            get { return selectedConfigViewModel; }
            set
            {
                selectedConfigViewModel = value;
                RaisePropertyChanged("SelectedConfigViewModel");
            }
        }

        public bool IsUnCheckedFullScreen
        {
            get { return isUnCheckedFullScreen; }
            set
            {
                isUnCheckedFullScreen = value;
                RaisePropertyChanged("IsUnCheckedFullScreen");
            }
        }

        bool isInProgressDevOption = false;
        /// <summary>
        /// Set only from EvtIsInProgressDevOption messages. The notification keeps bound controls
        /// in step with that message.
        /// </summary>
        public bool IsInProgressDevOption
        {
            get { return isInProgressDevOption; }
            set
            {
                isInProgressDevOption = value;
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }

        /// <summary>
        /// Each screen property returns its type's shared Instance, so switching away and back
        /// reuses the same object and whatever state it holds. ChangeConfigView relies on this when
        /// it compares screens by type.
        /// </summary>
        public DeviceRegistrationViewModel DeviceRegistrationViewModel
        {
            get { return DeviceRegistrationViewModel.Instance; }
        }

        public SiteRegistrationViewModel SiteRegistrationViewModel
        {   
            get { return SiteRegistrationViewModel.Instance; }
        }

        public UserRegistrationViewModel UserRegistrationViewModel
        {
            get { return UserRegistrationViewModel.Instance; }
        }

        public LDAPRegistrationViewModel LDAPRegistrationViewModel
        {
            get { return LDAPRegistrationViewModel.Instance; }
        }

        public ExternalComponentRegistrationViewModel ExternalComponentRegistrationViewModel
        {
            get { return ExternalComponentRegistrationViewModel.Instance; }
        }

        public SiteToUserGroupViewModel SiteToUserGroupViewModel
        {
            get { return SiteToUserGroupViewModel.Instance; }
        }

        public DeviceToSiteViewModel DeviceToSiteViewModel
        {
            get { return DeviceToSiteViewModel.Instance; }
        }

        public CameraManagementViewModel CameraManagementViewModel
        {
            get { return CameraManagementViewModel.Instance; }
        }

        public LayoutManagementViewModel LayoutManagementViewModel
        {
            get { return LayoutManagementViewModel.Instance; }
        }

        public LayoutToUserGroupViewModel LayoutToUserGroupViewModel
        {
            get { return LayoutToUserGroupViewModel.Instance; }
        }

        public PresetViewModel PresetViewModel
        {
            get { return PresetViewModel.Instance; }
        }

        public ScheduleManagementViewModel ScheduleManagementViewModel
        {
            get { return ScheduleManagementViewModel.Instance; }
        }

        public BackupManagementViewModel BackupManagementViewModel
        {
            get { return BackupManagementViewModel.Instance; }
        }

        public EventRegistrationViewModel EventRegistrationViewModel
        {
            get { return EventRegistrationViewModel.Instance; }
        }

        public EventActionViewModel EventActionViewModel
        {
            get { return EventActionViewModel.Instance; }
        }

        public SiteToBackupViewModel SiteToBackupViewModel
        {
            get { return SiteToBackupViewModel.Instance; }
        }

        public MediaServerListViewModel MediaServerListViewModel
        {
            get { return MediaServerListViewModel.Instance; }
        }

        public CameraToMediaServerViewModel CameraToMediaServerViewModel
        {
            get { return CameraToMediaServerViewModel.Instance; }
        }

        public RecordingScheduleListViewModel RecordingScheduleListViewModel
        {
            get { return RecordingScheduleListViewModel.Instance; }
        }

        public CameraToRecordingScheduleViewModel CameraToRecordingScheduleViewModel
        {
            get { return CameraToRecordingScheduleViewModel.Instance; }
        }

        public MediaServerCameraSetupViewModel MediaServerCameraSetupViewModel
        {
            get { return MediaServerCameraSetupViewModel.Instance; }
        }

        public CameraToArchivingScheduleViewModel CameraToArchivingScheduleViewModel
        {
            get { return CameraToArchivingScheduleViewModel.Instance; }
        }

        public ArchivingScheduleListViewModel ArchivingScheduleListViewModel
        {
            get { return ArchivingScheduleListViewModel.Instance; }
        }

        public SystemManagementSSLViewModel SystemManagementSSLViewModel
        {
            get { return SystemManagementSSLViewModel.Instance; }
        }

        public SystemManagementLicenseViewModel SystemManagementLicenseViewModel
        {
            get { return SystemManagementLicenseViewModel.Instance; }
        }

        public SystemManagementServerOptionViewModel SystemManagementServerOptionViewModel
        {
            get { return SystemManagementServerOptionViewModel.Instance; }
        }

        public LivePanoramaManagementViewModel LivePanoramaManagementViewModel
        {
            get { return LivePanoramaManagementViewModel.Instance; }
        }

        public GMapServerRegisterViewModel GMapServerRegisterViewModel
        {
            get { return GMapServerRegisterViewModel.Instance; }
        }

        public GMapManagementViewModel GMapManagementViewModel
        {
            get { return GMapManagementViewModel.Instance; }
        }

        public FederationConfigurationViewModel FederationConfigurationViewModel
        {
            get { return FederationConfigurationViewModel.Instance; }
        }	

        public FederationApprovalViewModel FederationApprovalViewModel
        {
            get { return FederationApprovalViewModel.Instance; }
        }

        /// <summary>
        /// A new RelayCommand is built on every read of the property. It wraps PopOptionExecute.
        /// </summary>
        public ICommand PopOptionCommand
        {
            get { return new RelayCommand(PopOptionExecute); }
        }

        /// <summary>
        /// Does nothing for non-admin users. For admins it starts the shared OptionViewModel's
        /// service before showing it as a modal dialog owned by this view model.
        /// </summary>
        private void PopOptionExecute()
        {
            if (IsAdminUser)
            {
                var ovm = OptionViewModel.Instance;

                ovm.StartService();

                dialog.ShowDialog(this, ovm);
            }
        }

        #endregion

        #region public event
        /// <summary>
        /// interface 설정
        /// </summary>
        /// <param name="interfaceConfigMan"></param>
        public void SetInterface(IConfigurationMan interfaceConfigMan)
        {
            // Stores the configuration manager used later by MainWindowCloseExecute and Restart.
            // Exit overwrites it with the container's instance.
            this.configMan = interfaceConfigMan;
        }
        #endregion

        #region message event
        /// <summary>
        /// IPC 메시지 수신에 의한 ConfigView 변경 처리
        /// </summary>
        /// <param name="selectedMenu"></param>
        protected void ChangeConfigView(string selectedMenu)
        {
            var container = App.GetContainer();

            // Maps a menu name to its shared screen. Names must match exactly, including spaces
            // and case. An unknown name falls back to the current screen, so nothing changes when
            // one is already shown. For example, "Camera Setup" gives
            // MediaServerCameraSetupViewModel, while "camera setup" keeps the current screen.
            ConfigViewModel alteredConfigViewModel =
                (selectedMenu == "DeviceRegistration") ? this.DeviceRegistrationViewModel :
                (selectedMenu == "SiteRegistration") ? this.SiteRegistrationViewModel :
                (selectedMenu == "UserGroupRegistration") ? this.UserRegistrationViewModel :
                (selectedMenu == "ExternalComponentRegistration") ? this.ExternalComponentRegistrationViewModel :          
                (selectedMenu == "SiteAssignment") ? this.SiteToUserGroupViewModel :
                (selectedMenu == "DeviceAssignment") ? this.DeviceToSiteViewModel :
                (selectedMenu == "Setup") ? this.CameraManagementViewModel :
                (selectedMenu == "Map / Layout") ? this.LayoutManagementViewModel :
                (selectedMenu == "Map / Layout Assignment") ? this.LayoutToUserGroupViewModel :
                (selectedMenu == "Preset") ? this.PresetViewModel :
                (selectedMenu == "Schedule Management Sub") ? this.ScheduleManagementViewModel :
                (selectedMenu == "Backup List") ? this.BackupManagementViewModel :
                (selectedMenu == "Event Management") ? this.EventRegistrationViewModel :
                (selectedMenu == "Event Action") ? this.EventActionViewModel :                
                (selectedMenu == "BackupAssignment") ? this.SiteToBackupViewModel :
                (selectedMenu == "Media Server List") ? this.MediaServerListViewModel :
                (selectedMenu == "Camera Assignment") ? this.CameraToMediaServerViewModel :
                (selectedMenu == "Recording Schedule List") ? this.RecordingScheduleListViewModel :
                (selectedMenu == "Recording Schedule Assignment") ? this.CameraToRecordingScheduleViewModel :
                (selectedMenu == "Camera Setup") ? this.MediaServerCameraSetupViewModel :
                (selectedMenu == "Archiving Schedule List") ? this.ArchivingScheduleListViewModel :
                (selectedMenu == "Archiving Schedule Assignment") ? this.CameraToArchivingScheduleViewModel :
                (selectedMenu == "GMap Server Register") ? this.GMapServerRegisterViewModel :
                (selectedMenu == "GMap Layer Setup") ? this.GMapManagementViewModel :
                (selectedMenu == "Federation Configuration") ? this.FederationConfigurationViewModel :
                (selectedMenu == "Federation Approval") ? this.FederationApprovalViewModel :
                (selectedMenu == "LDAPRegistration") ? this.LDAPRegistrationViewModel :
                (selectedMenu == "SSL") ? this.SystemManagementSSLViewModel :
                (selectedMenu == "LicenseView") ? this.SystemManagementLicenseViewModel :
                (selectedMenu == "ServerOption") ? this.SystemManagementServerOptionViewModel :
                (selectedMenu == "LivePanoramaCameraManagement") ? this.LivePanoramaManagementViewModel :
                this.SelectedConfigViewModel;

            // When nothing is shown yet, there is no old screen to confirm or stop, so control
            // goes straight to the assignment below.
            if (SelectedConfigViewModel != null)
            {   
                // Choosing the same screen again, or an unknown name that fell back to the current
                // screen, returns early. The running screen is not restarted.
                if (SelectedConfigViewModel.GetType() == alteredConfigViewModel.GetType())
                    return;

                // Stays true when the prompt is skipped because of isModeChanging or because
                // nothing was modified, so the switch goes ahead.
                bool accepted = true;

                if (!isModeChanging)
                {
                    // When the current screen reports unapplied changes, the user is asked whether
                    // to continue without applying them.
                    if (SelectedConfigViewModel.CheckModification())
                    {
                        var message = new TwoBtnMessageViewModel();
                        message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONTINUE_WITHOUT_APPLY_CHANGES");
                        message.MessageType = IMAGE_TYPE.INFO_ICON;
                        // ShowDialog returns a nullable bool. Reading Value throws
                        // InvalidOperationException if the dialog returns null.
                        accepted = dialog.ShowDialog(this, message).Value;

                        // When the user declines, the current screen stays active. The chain below
                        // maps the screen's type back to its top-menu and sub-menu names so the
                        // menu highlight can be moved back to it.
                        if (!accepted)
                        {
                            // Both names start empty. A screen type not listed below leaves them
                            // empty, and the lookup then searches the top menu for an empty name.
                            string fullMenuNameOfFirstDepth = string.Empty;
                            string fullMenuNameOfSecondDepth = string.Empty;

                            if (SelectedConfigViewModel.GetType() == typeof(DeviceRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "DeviceRegistration";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SiteRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Assignment";
                                fullMenuNameOfSecondDepth = "SiteRegistration";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(UserRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "UserGroupRegistration";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(ExternalComponentRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "ExternalComponentRegistration";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(LivePanoramaManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Registration";
                                fullMenuNameOfSecondDepth = "LivePanoramaCameraManagement";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SiteToUserGroupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Assignment";
                                fullMenuNameOfSecondDepth = "SiteAssignment";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(DeviceToSiteViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Assignment";
                                fullMenuNameOfSecondDepth = "DeviceAssignment";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Camera Management";
                                fullMenuNameOfSecondDepth = "Setup";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(PresetViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Camera Management";
                                fullMenuNameOfSecondDepth = "Preset";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(LayoutManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Layout Management";
                                fullMenuNameOfSecondDepth = "Map / Layout";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(LayoutToUserGroupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Layout Management";
                                fullMenuNameOfSecondDepth = "Map / Layout Assignment";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(ScheduleManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Schedule Management Top";
                                fullMenuNameOfSecondDepth = "Schedule Management Sub";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(BackupManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Backup Management";
                                fullMenuNameOfSecondDepth = "Backup List";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(EventRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Event Management Top";
                                fullMenuNameOfSecondDepth = "Event Management";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(EventActionViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Event Management Top";
                                fullMenuNameOfSecondDepth = "Event Action";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SiteToBackupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Backup Management";
                                fullMenuNameOfSecondDepth = "BackupAssignment";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(MediaServerListViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Media Server List";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraToMediaServerViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Camera Assignment";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(RecordingScheduleListViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Recording Schedule List";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraToRecordingScheduleViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Recording Schedule Assignment";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(MediaServerCameraSetupViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Camera Setup";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(ArchivingScheduleListViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Archiving Schedule List";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(CameraToArchivingScheduleViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Recording Management";
                                fullMenuNameOfSecondDepth = "Archiving Schedule Assignment";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(LDAPRegistrationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "LDAPRegistration";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SystemManagementSSLViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "SSL";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SystemManagementLicenseViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "LicenseView";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(SystemManagementServerOptionViewModel))
                            {
                                fullMenuNameOfFirstDepth = "System Manager";
                                fullMenuNameOfSecondDepth = "ServerOption";

                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(GMapServerRegisterViewModel))
                            {
                                fullMenuNameOfFirstDepth = "GMap Management";
                                fullMenuNameOfSecondDepth = "GMap Server Register";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(GMapManagementViewModel))
                            {
                                fullMenuNameOfFirstDepth = "GMap Management";
                                fullMenuNameOfSecondDepth = "GMap Layer Setup";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(FederationConfigurationViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Federation";
                                fullMenuNameOfSecondDepth = "Federation Configuration";
                            }
                            else if (SelectedConfigViewModel.GetType() == typeof(FederationApprovalViewModel))
                            {
                                fullMenuNameOfFirstDepth = "Federation";
                                fullMenuNameOfSecondDepth = "Federation Approval";
                            }


                            // For example, a declined switch away from PresetViewModel yields
                            // "Camera Management" and "Preset". That is the top menu with that
                            // name, then its sub-menu named "Preset".
                            MainMenuModel reSelectMenuModel = null;

                            // An empty second-depth name means only a top-level entry is looked
                            // up. Every listed type sets both names, so the sub-menu path is taken
                            // for all of them.
                            if (fullMenuNameOfSecondDepth.Equals(string.Empty))
                                //1 Depth 변경
                                reSelectMenuModel = this.MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals(fullMenuNameOfFirstDepth));
                            else //2 Depth 변경
                                reSelectMenuModel = this.MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals(fullMenuNameOfFirstDepth)).SubMenus.ToList().Find(sm => sm.FullMenuName.Equals(fullMenuNameOfSecondDepth));

                            // Deselects whatever the main menu reports as selected and selects the
                            // entry found above. ChangeSelectedMenu needs both values to be
                            // non-null.
                            Action action = ()=> { ChangeSelectedMenu(this.MainMenuViewModel.SelectedMenu, reSelectMenuModel);};

                            // BeginInvoke queues the reselection on the dispatcher instead of
                            // running it inside this call. It therefore takes place after the
                            // current message handling returns.
                            mainThreadDispatcher.BeginInvoke(action);

                            // Returning here keeps the old screen's service running and leaves it
                            // visible.
                            return;
                        }
                    }
                }


                // The old screen is stopped and hidden before the replacement is assigned and
                // started, so the two screens never run their services at the same time.
                SelectedConfigViewModel.StopService();
                
                SelectedConfigViewModel.IsVisible = false;
            }

            // Assigning through the property raises the notification that swaps the displayed
            // screen.
            SelectedConfigViewModel = alteredConfigViewModel;

            // This can be null only if no screen was shown yet and the menu name was unknown. In
            // that case nothing is started.
            if (SelectedConfigViewModel != null)
            {
                SelectedConfigViewModel.StartService();

                SelectedConfigViewModel.IsVisible = true;
            }
        }

        /// <summary>
        /// Moves the menu highlight: the old entry is cleared first, then the new one is set.
        /// </summary>
        private void ChangeSelectedMenu(MainMenuModel oldMenu, MainMenuModel newMenu)
        {
            oldMenu.IsSelected = false;
            newMenu.IsSelected = true;
        }

        /// <summary>
        /// Stores the message's bool payload for the full-screen binding.
        /// </summary>
        private void LayoutFullScreen(Message message)
        {
            IsUnCheckedFullScreen = (bool)message.Payload;
        }

        /// <summary>
        /// Stores the message's bool payload in IsInProgressDevOption.
        /// </summary>
        private void EvtIsInProgressDevOption(Message message)
        {
            IsInProgressDevOption = (bool)message.Payload;
        }
        #endregion

        #region EscFullScreenCommand
        /// <summary>
        /// Builds a new RelayCommand on each read. Executing it forwards to the layout editor on
        /// the shared LayoutManagementViewModel.
        /// </summary>
        public RelayCommand EscFullScreenCommand
        {
            get { return new RelayCommand(EscFullScreenCommandExecute); }
        }

        private void EscFullScreenCommandExecute()
        {
            this.LayoutManagementViewModel.EditLayoutViewModel.EscFullScreenCommandExecute();
        }
        #endregion


        #region MainWindowCloseCommand
        public ICommand MainWindowCloseCommand
        {   
            // The UIElement command parameter is ignored. The command always runs the full
            // shutdown.
            get { return new RelayCommand<UIElement>(ui => MainWindowCloseExecute()); }
        }

        /// <summary>
        /// Set by Exit and cleared by SetLogInUser. While it is true, CloseView lets the window
        /// close without asking.
        /// </summary>
        private bool m_bLogoutIng = false;

        protected bool isEasyGuideMode = false;
        /// <summary>
        /// Pushes the mode to the main menu and to the screen shown at that moment, then notifies
        /// the view. A screen selected later keeps whatever mode it had until this setter runs
        /// again.
        /// </summary>
        public bool IsEasyGuideMode
        {
            get { return isEasyGuideMode; }
            set
            {
                isEasyGuideMode = value;
                this.MainMenuViewModel.IsEasyGuide = IsEasyGuideMode;

                if (SelectedConfigViewModel != null)
                    SelectedConfigViewModel.IsEasyGuideMode = isEasyGuideMode;

                RaisePropertyChanged("IsEasyGuideMode");
            }
        }

        /// <summary>
        /// Controls whether the option dialog can be opened through PopOptionCommand. Changes are
        /// announced to bindings.
        /// </summary>
        public bool IsAdminUser
        {
            get { return isAdminUser; }
            set
            {
                isAdminUser = value;
                RaisePropertyChanged("IsAdminUser");
            }
        }

        /// <summary>
        /// Sends the exit notice through the configuration manager, runs Exit(true) to stop the
        /// current screen and call the manager's own Exit, then ends the process with code 0.
        /// Because Environment.Exit ends the process, nothing after this call in the caller runs.
        /// </summary>
        public void MainWindowCloseExecute()
        {
            // Device status
            configMan.RequestCall(REQ_TYPE.CONFIG_SEND_MONITORING,
                                        SUB_REQ_TYPE.CONFIG_SEND_EXIT,
                                        null);

            Exit(true);

            System.Environment.Exit(0);
        }
        #endregion

        #region EasyGuideCommand
        public ICommand EasyGuideCommand
        {   
            // Passes the mode as it is now. EasyGuideExecute then switches to the opposite value.
            get { return new RelayCommand(()=>EasyGuideExecute(isEasyGuideMode)); }
        }

        /// <summary>
        /// Toggles easy-guide mode and moves the menu to Registration &gt; DeviceRegistration.
        /// isModeChanging is held true throughout, so ChangeConfigView does not ask about unapplied
        /// changes during these selections.
        /// </summary>
        public void EasyGuideExecute(bool isEasyGuide)
        {
            isModeChanging = true;

            //1 Depth - 맵 레이아웃 관리
            if (this.MainMenuViewModel.SelectedMenu.FullMenuName == "Map / Layout")
            {
                LayoutManagementViewModel lvm = (LayoutManagementViewModel)SelectedConfigViewModel;

                if (SelectedConfigViewModel.CheckModification())
                {
                    var message = new TwoBtnMessageViewModel();
                    message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CONTINUE_WITHOUT_APPLY_CHANGES");
                    message.MessageType = IMAGE_TYPE.INFO_ICON;
                    bool accepted = dialog.ShowDialog(this, message).Value;

                    // Accepting takes the same path used when there are no changes: select the
                    // device-registration sub-menu, invert the mode, then deselect whatever the
                    // main menu reports as selected afterwards.
                    if (accepted)
                    {   //1,2 Depth - 레지스트레이션 > 디바이스 등록
                        // The chained Find calls require both a top menu named "Registration" and
                        // a sub-menu named "DeviceRegistration" under it.
                        this.MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals("Registration")).
                            SubMenus.ToList().Find(sm => sm.FullMenuName.Equals("DeviceRegistration")).
                            IsSelected = true;

                        IsEasyGuideMode = !isEasyGuide;

                        if (this.MainMenuViewModel.SelectedMenu != null)
                        {
                            this.MainMenuViewModel.SelectedMenu.IsSelected = false;
                        }

                    }
                    else
                    {
                        // Declining reassigns the unchanged mode. The setter still pushes it to
                        // the menu and screen and raises the notification, but the menu selection
                        // is left alone.
                        IsEasyGuideMode = isEasyGuide;
                    }
                }
                else
                {   //1,2 Depth - 레지스트레이션 > 디바이스 등록
                    this.MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals("Registration")).
                            SubMenus.ToList().Find(sm => sm.FullMenuName.Equals("DeviceRegistration")).
                            IsSelected = true;

                    IsEasyGuideMode = !isEasyGuide;

                    if (this.MainMenuViewModel.SelectedMenu != null)
                    {
                        this.MainMenuViewModel.SelectedMenu.IsSelected = false;
                    }
                }
            }
            else
            {   //1,2 Depth - 레지스트레이션 > 디바이스 등록
                // For every other menu the toggle happens without a prompt here, and
                // ChangeConfigView does not prompt while isModeChanging is true.
                this.MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals("Registration")).
                            SubMenus.ToList().Find(sm => sm.FullMenuName.Equals("DeviceRegistration")).
                            IsSelected = true;

                IsEasyGuideMode = !isEasyGuide;

                if (this.MainMenuViewModel.SelectedMenu != null)
                {
                    this.MainMenuViewModel.SelectedMenu.IsSelected = false;
                }
            }

            // Cleared at the end so later menu changes ask about unapplied changes again.
            isModeChanging = false;
        }
        #endregion

        /// <summary>
        /// Clearing the logout flag means the next window close asks for confirmation again. The
        /// user name is then shown through the header view model.
        /// </summary>
        public void SetLogInUser(string strLogInUser)
        {
            m_bLogoutIng = false;
            this.headerViewModel.SetLogInUserName(strLogInUser);    
        }

        /// <summary>
        /// Has the signature of a window Closing handler. A second dialog service is resolved from
        /// the container under a local name that hides the field. After a logout (m_bLogoutIng
        /// true) the close proceeds without a prompt.
        /// </summary>
        public void CloseView(object sender, CancelEventArgs e)
        {
            if(!m_bLogoutIng)
            {
                var message = new TwoBtnMessageViewModel();
                message.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_EXIT_CONFIGMANAGER");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;

                var dialog = App.GetContainer().Resolve<IDialogService>();
                bool accepted = dialog.ShowDialog(this, message).Value;

                if (!accepted)
                {   
                    // Cancelling the event keeps the window open and nothing is shut down.
                    e.Cancel = true;
                    return;
                }
                else
                {
                    // Accepting runs the full shutdown, which ends the process before the window's
                    // own close completes.
                    MainWindowCloseExecute();
                }                
            }           
        }

        /// <summary>
        /// Sets the logout flag first, so a window close that follows does not prompt. It then
        /// stops and hides the current screen and clears both the screen and the menu selection.
        /// Finally it hands off to the container's configuration manager, passing bAppOnOff through
        /// unchanged.
        /// </summary>
        public void Exit(bool bAppOnOff)
        {
            m_bLogoutIng = true;

            if (this.SelectedConfigViewModel != null)
            {   
                this.SelectedConfigViewModel.StopService();

                this.SelectedConfigViewModel.IsVisible = false;
                this.SelectedConfigViewModel = null;
                this.mainMenuViewModel.SelectedMenu = null;
            }

            // Replaces any manager stored by SetInterface with the instance resolved from the
            // container. Later Restart calls use this one.
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.configMan.Exit(bAppOnOff);
            
        }

        /// <summary>
        /// Forwards bAppOnOff to the stored configuration manager. It does nothing while no manager
        /// has been set by SetInterface or Exit.
        /// </summary>
        public void Restart(bool bAppOnOff)
        {
            if (this.configMan != null)
                this.configMan.Restart(bAppOnOff);
        }
    }
}
