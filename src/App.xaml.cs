/*
 * Starts the WPF application: it allows only one running instance through a named mutex and checks
 * the operating system. It then builds the Unity container, the dialog view/view-model mappings
 * and the fixed main menu tree, and finally shows the login window. The menu list, messenger,
 * configuration manager, dialog service and main window view model are registered as
 * container-held singletons, and GetContainer exposes that container statically to the rest of the
 * program. When the login view model raises eSetLicenseCompleted, a handler adds or removes
 * license-dependent entries on those same menu objects. CheckSupportOS combines the reported
 * Windows version with the WMI operating system name, and a static flag mirrored into GMapConstSet
 * records whether device names are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using ConfigurationManager.View;
using ConfigurationManager.Interface;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Model;
using ConfigurationManager.Business;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using DllGoogleMapViewerMan.Common;
using Microsoft.Practices.Unity;
using CommonLib;
using System.Management;


namespace ConfigurationManager
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
        /// <summary>
        /// Assigned once in OnStartup; GetContainer returns null if it is called before startup
        /// reaches that assignment.
        /// </summary>
        private static IUnityContainer container;

        /// <summary>
        /// Kept in step with GMapConstSet.UseDeviceName by SetUseDeviceName; GetUseDeviceName reads
        /// only this copy.
        /// </summary>
        private static bool useDeviceName = false;

        /// <summary>
        /// Held in a field rather than a local so the named mutex stays referenced, and therefore
        /// held, for the life of the process.
        /// </summary>
        System.Threading.Mutex m_Mutex;

        protected override void OnStartup(StartupEventArgs e)
        {
			// WPF formats bound values with FrameworkElement.Language, which defaults to en-US, so
			// the default is replaced with the current culture's tag; OverrideMetadata may run
			// only once per type, so this must stay in startup.
			FrameworkElement.LanguageProperty.OverrideMetadata(
					typeof(FrameworkElement),
					new FrameworkPropertyMetadata(
					System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            string appName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;   // Get Current application name.
            bool bFlag = false;
            // Passing true asks to own the mutex immediately; bFlag receives createdNew, which is
            // false when another process already created a mutex with the same assembly name.
            m_Mutex = new System.Threading.Mutex(true, appName, out bFlag);                    // Check current application process running.

            if( bFlag == false )                // If  m_Mutex assing  is false, mean is already running case of current application process. 
            {
                Application.Current.Shutdown();     // Auto application exit.
                return;
            }

            // The return value is ignored here; bNormal becomes false only when CheckSupportOS
            // throws inside its try block, so this check catches a failed OS query, not an
            // unsupported OS.
            bool bNormal = true;
            CheckSupportOS(ref bNormal);
            if (bNormal == false)
            {
                MessageBox.Show("The software can't execute");
                Application.Current.Shutdown();     // Auto application exit.
                return;
            }

			// Set before any view is created, because the translation calls made later in this
			// method and in the views go through this provider.
			ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.TranslationProvider = new SSMTranslationProvider();
         
            container = new UnityContainer();

            // Each mapping links a view type to its view model so DialogService can open the
            // matching window for a given view model; PopupWindow serves two different view
            // models.
            IWindowViewModelMappings windowViewModelMappings = new WindowViewModelMappings();
			windowViewModelMappings.AddWindowViewModelMapping(typeof(OneBtnMessageView), typeof(OneBtnMessageViewModel)); 
			windowViewModelMappings.AddWindowViewModelMapping(typeof(TwoBtnMessageView), typeof(TwoBtnMessageViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(ProgressView), typeof(ProgressViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(PasswordChangeView), typeof(PasswordChangeViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(OptionWindow), typeof(OptionViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(SetIniValueView), typeof(SetIniValueViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(ComboBoxView), typeof(ComboBoxViewModel));
            windowViewModelMappings.AddWindowViewModelMapping(typeof(ServerSettingView), typeof(ServerSettingViewModel));
            windowViewModelMappings.AddWindowViewModelMapping(typeof(PanoramaProgressView), typeof(PanoramaProgressViewModel));
            windowViewModelMappings.AddWindowViewModelMapping(typeof(PanoramaSetupView), typeof(PanoramaSetupViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(FindObjectView), typeof(FindObjectViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(RenameCamerasPopUpView), typeof(RenameCamerasPopUpViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(PopupWindow), typeof(EventOptionViewModel));
			windowViewModelMappings.AddWindowViewModelMapping(typeof(PopupWindow), typeof(ExternalDeviceRegisterViewModel));

			// The tree built below is the fixed part of the menu; the license handler further down
			// mutates these same objects, so they must remain the instances registered in the
			// container.
			MainMenuModel sysManagement = new MainMenuModel("System Manager", "System Manager", false);
			MainMenuModel UserGroupRegistration = new MainMenuModel("UserGroupRegistration", "UserGroupRegistration", true);
			MainMenuModel sslConnection = new MainMenuModel("SSL", "SSL", false);
            MainMenuModel licenseInfo = new MainMenuModel("LicenseView", "LicenseView", false);
			MainMenuModel serverOption = new MainMenuModel("ServerOption", "ServerOption", false);
						
			sysManagement.SubMenus.Add(UserGroupRegistration);
			sysManagement.SubMenus.Add(serverOption);
			sysManagement.SubMenus.Add(licenseInfo);
            sysManagement.SubMenus.Add(sslConnection);

			MainMenuModel registration = new MainMenuModel("Register", "Registration", true);
			MainMenuModel deviceRegistration = new MainMenuModel("DeviceRegistration", "DeviceRegistration", true);
			registration.SubMenus.Add(deviceRegistration);

			MainMenuModel assignment = new MainMenuModel("Assignment", "Assignment", true);
			MainMenuModel siteRegistration = new MainMenuModel("SiteRegistration", "SiteRegistration", true);
			MainMenuModel deviceAssignment = new MainMenuModel("DeviceAssignment", "DeviceAssignment", true);
			MainMenuModel siteAssignment = new MainMenuModel("SiteAssignment", "SiteAssignment", true);
			assignment.SubMenus.Add(siteRegistration);
			assignment.SubMenus.Add(deviceAssignment);
			assignment.SubMenus.Add(siteAssignment);

			MainMenuModel cameraManagement = new MainMenuModel("Camera Management", "Camera Management", false);
            MainMenuModel cameraSetup = new MainMenuModel("Setup", "Setup", false);
            MainMenuModel cameraPreset = new MainMenuModel("Preset", "Preset", false);
            cameraManagement.SubMenus.Add(cameraSetup);
            cameraManagement.SubMenus.Add(cameraPreset);

			// Layout entries use a four-argument overload whose last value is a bool, while the
			// federation and license-bound entries use an overload taking a LICENSE_CAP.
			MainMenuModel layoutManagement = new MainMenuModel("Layout Management", "Layout Management", false, true);
            MainMenuModel layoutsEdit = new MainMenuModel("Register", "Map / Layout", false, true);
            MainMenuModel layoutsAssignment = new MainMenuModel("Assignment", "Map / Layout Assignment", false, true);
            layoutManagement.SubMenus.Add(layoutsEdit);
            layoutManagement.SubMenus.Add(layoutsAssignment);

			MainMenuModel scheduleManagement_Top = new MainMenuModel("Schedule Management", "Schedule Management Top", false);
			MainMenuModel scheduleManagement_Sub = new MainMenuModel("Schedule Management", "Schedule Management Sub", false);
			scheduleManagement_Top.SubMenus.Add(scheduleManagement_Sub);

			MainMenuModel backupManagement = new MainMenuModel("Backup Management", "Backup Management", false);			
			MainMenuModel backupList = new MainMenuModel("Register", "Backup List", false);
			MainMenuModel backupAssignment = new MainMenuModel("Assignment", "BackupAssignment", false);
			backupManagement.SubMenus.Add(backupList);
			backupManagement.SubMenus.Add(backupAssignment);

			MainMenuModel eventManagement_Top = new MainMenuModel("Event", "Event Management Top", false);
			MainMenuModel eventLogViewer = new MainMenuModel("Event Management", "Event Management", false);
			MainMenuModel eventAction = new MainMenuModel("Event Action", "Event Action", false);
			eventManagement_Top.SubMenus.Add(eventLogViewer);
			eventManagement_Top.SubMenus.Add(eventAction);

            // Created here but not placed in mainMenu; it reaches the top menu only through the
            // license handler, when no live panorama entry exists in registration yet.
            MainMenuModel federation = new MainMenuModel("Federation", "Federation", false, CommonLib.LICENSE_CAP.FEDERATION_MANAGEMENT);
            MainMenuModel federationConfig = new MainMenuModel("Federation Configuration", "Federation Configuration", false, CommonLib.LICENSE_CAP.FEDERATION_MANAGEMENT);
            MainMenuModel federationApproval = new MainMenuModel("Federation Approval", "Federation Approval", false, CommonLib.LICENSE_CAP.FEDERATION_MANAGEMENT);
            federation.SubMenus.Add(federationConfig);
            federation.SubMenus.Add(federationApproval);

            MainMenuModel recManagement = new MainMenuModel("Recording Management", "Recording Management", false);
            MainMenuModel mediaserverList = new MainMenuModel("Media Server List", "Media Server List", false);
            MainMenuModel cameraAssign = new MainMenuModel("Camera Assignment", "Camera Assignment", false);
            MainMenuModel recSchedList = new MainMenuModel("Recording Schedule List", "Recording Schedule List", false);
            MainMenuModel recSchedAssignment = new MainMenuModel("Recording Schedule Assignment", "Recording Schedule Assignment", false);
            MainMenuModel recCameraSetup = new MainMenuModel("Camera Setup", "Camera Setup", false);

            recManagement.SubMenus.Add(mediaserverList);
            recManagement.SubMenus.Add(cameraAssign);
            recManagement.SubMenus.Add(recSchedList);
            recManagement.SubMenus.Add(recSchedAssignment);
            recManagement.SubMenus.Add(recCameraSetup);

            // Order in this list is the order of the top-level entries; backupManagement is last
            // even though its items are built earlier.
            List<MainMenuModel> mainMenu = new List<MainMenuModel>{
                    sysManagement, 
					registration, 
					assignment, 
					cameraManagement,
					layoutManagement,
					scheduleManagement_Top,
					eventManagement_Top,
                    recManagement,
					backupManagement
			};
			// The configuration manager and dialog service are built from the messenger and
			// mappings created above, so this creation order must be kept.
			IMessengerService messengerService = new MessengerService();
            IConfigurationMan configurationMan = new ConfigurationMan(messengerService);
            IDialogService dialogService = new DialogService(windowViewModelMappings);

            // ContainerControlledLifetimeManager makes the container return these exact instances
            // on every resolve, so all consumers share one messenger, one configuration manager
            // and one dialog service.
            container.RegisterInstance(messengerService, new ContainerControlledLifetimeManager());
            container.RegisterInstance(configurationMan, new ContainerControlledLifetimeManager());
			container.RegisterInstance(windowViewModelMappings, new ContainerControlledLifetimeManager());
			container.RegisterInstance(dialogService, new ContainerControlledLifetimeManager());
 			// Registered under IEnumerable<MainMenuModel> so a constructor asking for that type
 			// receives this same list.
 			container.RegisterInstance<IEnumerable<MainMenuModel>>(mainMenu, new ContainerControlledLifetimeManager());          
			// Built by hand rather than resolved, and registered afterwards, so later resolutions
			// of IMainWindowViewModel get this instance, the same one the login handlers below
			// use.
			IMainWindowViewModel mainWindowViewModel = new MainWindowViewModel(messengerService, dialogService);
			container.RegisterInstance(mainWindowViewModel, new ContainerControlledLifetimeManager());


            // bFlag is reused only as a throwaway out value; this time the boolean result matters,
            // and a false result lets the user decide whether to continue.
            if (!CheckSupportOS(ref bFlag))
            {
                // Only Yes continues startup; any other answer ends the process.
                if (MessageBox.Show(TranslationManager.Instance.Translate("IDS_CMS_ERR_MSG_OS_SUPPORT").ToString(), 
                    TranslationManager.Instance.Translate("IDS_CMS_WARNING").ToString(), 
                    MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.Yes)
                {

                }
                else
                {
                    // Lets the configuration manager shut down first, then Environment.Exit ends
                    // the process at once instead of returning into the WPF startup sequence.
                    configurationMan.Exit(true);
                    System.Environment.Exit(0);
                }
            }

			LogInView logInView = new LogInView();
			// LogInViewModel is not registered, so Unity constructs it and fills its constructor
			// parameters from the singletons registered above.
			LogInViewModel logInViewmMdel = container.Resolve<LogInViewModel>();
			
			// Closing the login window calls Exit(true) on the main window view model, so that
			// close path runs through the main window's exit handling.
			logInView.Closed += (send, evenarg) =>
			{
				mainWindowViewModel.Exit(true);
			};

			logInView.DataContext = logInViewmMdel;

            logInView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Topmost and centered so the login window appears in front of other windows at
            // startup.
            logInView.Topmost = true;

            // Runs after licensing is set; it reads license flags through LicenseHandler and edits
            // the shared menu objects, so the menu shown depends on the license active at that
            // moment.
            logInViewmMdel.eSetLicenseCompleted += (send, eventarg) =>
            {
                // New archiving items are created on each run and appended to recManagement only
                // when the backup management capability is active; there is no duplicate check
                // here.
                MainMenuModel archivingSchedList = new MainMenuModel("Archiving Schedule List", "Archiving Schedule List", false);
                MainMenuModel archivingSchedAssignment = new MainMenuModel("Archiving Schedule Assignment", "Archiving Schedule Assignment", false);

                if (LicenseHandler.CheckActivation((CommonLib.LICENSE_CAP)CommonLib.SSMType.BACK_UP_MANAGEMENT) == true)
                {
                    recManagement.SubMenus.Add(archivingSchedList);
                    recManagement.SubMenus.Add(archivingSchedAssignment);
                }

                // LDAP
                MainMenuModel LDAPRegistration = new MainMenuModel("LDAPRegistration", "LDAPRegistration", false, CommonLib.LICENSE_CAP.LDAP_DOMAIN_SERVER);

                // LDAP entry pattern: when licensed, add it unless an entry with that FullMenuName
                // already exists, and when not licensed, remove any existing one. For example, a
                // second run with the license still active finds the entry and adds nothing.
                if (LicenseHandler.CheckActivation((CommonLib.LICENSE_CAP)CommonLib.SSMType.LDAP_DOMAIN_SERVER))
                {
                    bool isDuplicated = false;

                    foreach (MainMenuModel submenu in sysManagement.SubMenus)
                    {
                        if (submenu.FullMenuName == "LDAPRegistration") isDuplicated = true;
                    }
                    if(isDuplicated == false)
                        sysManagement.SubMenus.Add(LDAPRegistration);                
                }
                else
                {
                    MainMenuModel target = null;

                    foreach (MainMenuModel submenu in sysManagement.SubMenus)
                    {
                        if (submenu.FullMenuName == "LDAPRegistration") target = submenu;
                    }
                    if (target != null) sysManagement.SubMenus.Remove(target);
                }

                // create GMap menu
                MainMenuModel gisMapManagement = new MainMenuModel("GMap Management", "GMap Management", false, CommonLib.LICENSE_CAP.GIS_MNG);
                MainMenuModel gisMapServerRegister = new MainMenuModel("GMap Server Register", "GMap Server Register", false, CommonLib.LICENSE_CAP.GIS_MNG);
                MainMenuModel gisMapLayerSetup = new MainMenuModel("GMap Layer Setup", "GMap Layer Setup", false, CommonLib.LICENSE_CAP.GIS_MNG);

                // The GMap menu is appended to the main menu view model's TopMenu on each run,
                // with no license or duplicate check in this block.
                gisMapManagement.SubMenus.Add(gisMapServerRegister);
                gisMapManagement.SubMenus.Add(gisMapLayerSetup);

                //add gismap                
                ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.TopMenu.Add(gisMapManagement);

                // External Component
                MainMenuModel ExternalComponentRegister = new MainMenuModel("ExternalComponentRegistration", "ExternalComponentRegistration", true, CommonLib.LICENSE_CAP.EXTERNAL_COMPONENT);

                // Same add-if-licensed, remove-if-not pattern as LDAP, applied to the registration
                // submenu and matched by FullMenuName.
                if (LicenseHandler.CheckActivation((CommonLib.LICENSE_CAP)CommonLib.SSMType.EXTERNAL_COMPONENT))
                {
                    bool isDuplicated = false;

                    foreach (MainMenuModel submenu in registration.SubMenus)
                    {
                        if (submenu.FullMenuName == "ExternalComponentRegistration") isDuplicated = true;
                    }
                    if (isDuplicated == false)
                        registration.SubMenus.Add(ExternalComponentRegister);
                }
                else
                {
                    MainMenuModel target = null;

                    foreach (MainMenuModel submenu in registration.SubMenus)
                    {
                        if (submenu.FullMenuName == "ExternalComponentRegistration") target = submenu;
                    }
                    if (target != null) registration.SubMenus.Remove(target);
                }


                // find records whether a live panorama entry is already in registration; the two
                // branches below either add the entry and the federation menu, or remove the
                // entry.
                bool find = false;

                foreach (MainMenuModel submenu in registration.SubMenus)
                {
                    if (submenu.FullMenuName == "LivePanoramaCameraManagement") find = true;
                }
                if (find == false)
                {

                    // When no entry is present, the panorama entry is added only if licensed, but
                    // federation is added to TopMenu either way; if the panorama license is off,
                    // no entry is ever added, so each later run takes this branch again.
                    if (LicenseHandler.CheckActivation((CommonLib.LICENSE_CAP)CommonLib.SSMType.LIVE_PANORAMA) == true)
                    {
                        MainMenuModel panoCameraRegistration = new MainMenuModel("LivePanoramaCameraManagement", "LivePanoramaCameraManagement", false, CommonLib.LICENSE_CAP.LIVE_PANORAMA);
                       
                        registration.SubMenus.Add(panoCameraRegistration);
                    }
                    // Federation for Multi site
                    ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.TopMenu.Add(federation);
                }
                else
                {
                    // An existing entry is kept while the license stays active and removed once it
                    // is not.
                    if (!LicenseHandler.CheckActivation((CommonLib.LICENSE_CAP)CommonLib.SSMType.LIVE_PANORAMA))
                    {
                        MainMenuModel target = null;
                        foreach (MainMenuModel submenu in registration.SubMenus)
                        {
                            if (submenu.FullMenuName == "LivePanoramaCameraManagement") target = submenu;
                        }
                        if (target != null)
                        {
                            registration.SubMenus.Remove(target);
                        }
                    }
                    
                }
            };
            // Shown non-modally, so OnStartup returns and the rest of the flow runs through the
            // login view model's events.
            logInView.Show();
        }

        /// <summary>
        /// Static access point to the container; it holds the registrations made in OnStartup.
        /// </summary>
        public static IUnityContainer GetContainer()
        {
            return container;
        }

        /// <summary>
        /// Returns true only for Windows NT version 6.1 or 6.2 when the WMI name does not mark a
        /// server edition. bNormal reports whether the check itself completed: it is set true on
        /// entry and false only when an exception is caught.
        /// </summary>
        public bool CheckSupportOS( ref bool bNormal )
        {
            bNormal = true;
            try
            {
                OperatingSystem os = System.Environment.OSVersion;
                Version vs = os.Version;
                bool bSupport = false;

                // On other platforms bSupport stays false, but the WMI query below still runs.
                if (os.Platform == PlatformID.Win32NT)
                {
                    // Any major version without a case, such as 10, leaves bSupport false; under
                    // major 6 only minors 1 and 2 set it true, and minor 3 stays false.
                    switch (vs.Major)
                    {
                        case 5: //	Windows XP Professional 64-Bit Edition, Windows XP, Windows 2000, Windows NT 4.0
                            if (vs.Minor == 0) //	Windows 2000
                            {
                                bSupport = false;
                            }
                            else if (vs.Minor == 1) //	Windows XP
                            {
                                bSupport = false;
                            }
                            else if (vs.Minor == 2) //	Windows Server 2003, Windows XP Professional x64 Edition
                            {
                                bSupport = false;
                            }
                            break;
                        // Major 5 above always yields false; here, for example, version 6.1 sets
                        // true, but the name check below can still turn it false.
                        case 6: //	Windows Vista, Windows Server 2008 (Including R2), Windows7, Windows8, Windows8.1
                            if (vs.Minor == 0)
                            {
                                bSupport = false; // vista or win2008
                            }
                            else if (vs.Minor == 1)
                            {
                                bSupport = true; // win7 or win2008r2
                            }
                            else if (vs.Minor == 2)
                            {
                                bSupport = true; // win8 or win2012
                            }
                            break;
                    }
                }

                // WMI query for the OS product name, used to exclude server editions that share a
                // version number with client releases.
                string strSelect = "Select Name from Win32_OperatingSystem";
                String objName = "";

                ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(strSelect);

                if (objSearcher != null)
                {
                    // If the query returns several objects, the last object's Name wins; if it
                    // returns none, objName stays empty and the name check is skipped.
                    foreach (ManagementObject objOperatingSystem in objSearcher.Get())
                    {
                        objName = objOperatingSystem["Name"] as string;
                    }
                }

                // An empty or null name skips this check, so the version result stands; a null
                // name here also skips Contains.
                if (objName != "")
                {
                    // The name match overrides the version result; for example, version 6.1 with a
                    // name containing "Server" returns false.
                    if (objName.Contains("Server") || objName.Contains("2003") || objName.Contains("2008")) // Server OS
                    {
                        bSupport = false;
                    }
                }

                // Reached only when no exception occurred, so bNormal is still true here.
                return bSupport;
            }
            catch
            {
                // Any failure, including a WMI error, marks the check as abnormal and reports the
                // OS as unsupported; OnStartup uses bNormal to end the application on the first
                // call.
                bNormal = false;
                return false;
            }
        }

        /// <summary>
        /// Writes both this class's flag and GMapConstSet.UseDeviceName, so the map library and
        /// this app read the same setting.
        /// </summary>
        public static void SetUseDeviceName( bool bUse )
        {
            useDeviceName = bUse;
            GMapConstSet.UseDeviceName = bUse;
        }

        /// <summary>
        /// Reads only this class's copy, so it matches GMapConstSet only when every change goes
        /// through SetUseDeviceName.
        /// </summary>
        public static bool GetUseDeviceName()
        {
            return useDeviceName;
        }
	}
}
