/*
 * Drives the login screen of the configuration manager and the logout and relogin cycle. The
 * constructor registers messenger handlers and asks configMan for the stored login data.
 * LogInExecute resolves the server address from the registry, directly or through DDNS, and sends
 * a LOG_IN request. The result comes back as a "LogInResponse" message, which either opens the
 * main window or shows an error dialog. Replies can arrive on any thread, so UI work is queued on
 * the dispatcher captured at construction. The two logout handlers share a busy flag, hide the
 * reused main window and bring the login view back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.View;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using CommonMessageForms;
using System.Windows.Threading;
using CommonLib.Channels;
using LogLib;
using CommonLib;
using CommonLib.Facility;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    internal class LogInViewModel : ObservableObject, IRequestCloseViewModel
    {
        #region fields

        /// <summary>
        /// Sends every request to the server side (login info, LOG_IN, LOG_OUT) and is passed on to
        /// the main window and select-page view models.
        /// </summary>
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        protected string userID;
        /// <summary>
        /// Copy of the last login attempt. A forced relogin resends it, and ShowMainWindow and the
        /// password-change dialog read its user ID.
        /// </summary>
        protected CommonLib.Control.LogInInfo m_logInInfo;
        /// <summary>
        /// Created on the first successful login and only hidden on logout, so later logins reuse
        /// the same window and its Closing handler.
        /// </summary>
        private ConfigurationManager.View.MainWindow m_mainWindow;
        /// <summary>
        /// Dispatcher of the thread that built this object. Message handlers queue UI work on it
        /// with BeginInvoke.
        /// </summary>
        private Dispatcher m_mainThreadDispatcher;
        /// <summary>
        /// Password box from the last login attempt, kept so both logout handlers can clear what
        /// was typed.
        /// </summary>
        private PasswordBox m_pwBox;
        private uint m_nLoginFailCnt;
        /// <summary>
        /// Busy flag shared by OnLogoutResponse and OnForceLogoutResponse. It makes a logout that
        /// starts while another is running return at once.
        /// </summary>
        private bool m_bLogOuting;
        /// <summary>
        /// Splash window shown while a login request is pending. Every success or failure path
        /// closes it.
        /// </summary>
        protected Splash loadingPage;
        protected string password;
        protected bool isVisible;
        protected bool isSaveID;

        #endregion

        #region constructor

        /// <summary>
        /// Must be built on the UI thread, because Dispatcher.CurrentDispatcher is captured here
        /// and later used to update the view.
        /// </summary>
        public LogInViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;
            this.m_mainThreadDispatcher  = Dispatcher.CurrentDispatcher;
            
            // Handlers are registered before the first request is sent, so the reply to
            // GET_LOGIN_IF has a receiver when it arrives.
            this.messenger.Messenger.Register<Message>("OnGetLogInInfo", this.OnGetLogInInfo);
            this.messenger.Messenger.Register<Message>("LogInResponse", this.OnLogInResponse);
            this.messenger.Messenger.Register<Message>("OnLogoutResponse", this.OnLogoutResponse);
            this.messenger.Messenger.Register<Message>("OnForceLogoutResponse", this.OnForceLogoutResponse);

            // Asks for the saved login data. The answer arrives in OnGetLogInInfo and fills UserID
            // and IsSaveID.
            configMan.RequestCall(REQ_TYPE.CONFIG, SUB_REQ_TYPE.GET_LOGIN_IF, null);

            this.IsVisible = true;

            this.Password = "";
            m_nLoginFailCnt = 0;

            m_bLogOuting = false;
        }
        #endregion

        #region event 

        public event EventHandler RequestClose;

        /// <summary>
        /// Raised in ShowMainWindow just before the main window is shown.
        /// </summary>
        public event EventHandler<EventArgs> eSetLicenseCompleted;

        #endregion
        #region properties
        public string UserID
        {
            get
            {
                return this.userID;
            }
            set
            {
                this.userID = value;
                this.RaisePropertyChanged("UserID");
            }

        }

        /// <summary>
        /// Not read when logging in: LogInExecute takes the password from the PasswordBox passed as
        /// the command parameter.
        /// </summary>
        public String Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;

                this.RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Login view visibility. It is set false while a request is pending or the main window is
        /// open, and true again after any failure or logout.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
                this.RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Decides whether UserID survives a logout and is sent to the server as m_IsSaveID (1 or
        /// 0).
        /// </summary>
        public bool IsSaveID
        {
            get
            {
                return this.isSaveID;
            }
            set
            {
                this.isSaveID = value;
                this.RaisePropertyChanged("IsSaveID");
            }
        }

        public ICommand LogInCommand
        {
            get
            {
                // The command parameter must be the view's PasswordBox, because LogInExecute reads
                // its Password and keeps a reference to it.
                return new RelayCommand<PasswordBox>(pw => this.LogInExecute(pw));
            }
        }

        public ICommand ServerSettingCommand
        {
            get
            {
                return new RelayCommand(this.ServerSettingExecute);
            }
        }

        public ICommand LoginViewCloseCommand
        {
            get
            {
                return new RelayCommand(this.LoginViewCloseExecute);
            }
        }

        /// <summary>
        /// Returns null for a null or empty URL and for any exception thrown while resolving.
        /// Otherwise it returns the lookup result for the trimmed name.
        /// </summary>
        public  IPolisInfo GetServerIP_DDNS(string URL)
        {
            try
            {
                if (URL == null) return null;
                if (URL.Length == 0) return null;

                string DDNSName = IPolisDDNS.GetDDNSServerName();
                string sMainFdns = "";
                if (URL.Contains(DDNSName))
                {
                    DDNSName = "http://" + DDNSName + "/";
                    sMainFdns = URL.Replace(DDNSName, "");

                }
                else
                {
                    sMainFdns = URL;
                }
                return IPolisDDNS.GetAddress(7016, sMainFdns.Trim());
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the DDNS URL from the registry.
        /// </summary>
        /// <returns>URL</returns>
        public string GetDDNS()
        {
            // Read only when SMSelectedType is 2, and then passed to GetServerIP_DDNS.
            return CommUtil.GetRegValueEx("COMMON", "SMDDNS");
        }
        #endregion region


        //message respond methods
        #region message respondmethode
        private void LogInExecute(PasswordBox  pwBox)
        {
            // The login view is hidden and the splash is shown first. Every early-exit path below
            // reverses both on the dispatcher.
            this.IsVisible = false;
            this.loadingPage = new Splash();
            this.loadingPage.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.loadingPage.Show();

            m_pwBox = pwBox;
            string sServerIP = string.Empty;
            int nPort = 0;
            int nDDNS = 0;

            sServerIP = Convert.ToString(CommonLib.CommUtil.GetRegValueEx("COMMON", "SMAddress"));
            nPort = CommonLib.CommUtil.GetRegIntValueEx("COMMON", "SMPort");
            nDDNS = CommonLib.CommUtil.GetRegIntValueEx("COMMON", "SMSelectedType");

            // Missing registry values fall back to the local loopback address and port 9999.
            if (sServerIP == "") sServerIP = "127.0.0.1";
            if (nPort == 0) nPort = 9999;

            // Selected type 2 replaces the registry address and port with the DDNS lookup result.
            if (nDDNS == 2)
            {
                string sDDNS = GetDDNS();

                IPolisInfo ptDDNS = GetServerIP_DDNS(sDDNS);
                if (ptDDNS == null)
                {
                    sServerIP = null;
                }
                else
                {
                    sServerIP = ptDDNS.Address;
                }

                // A failed lookup (null result) shows the connection-failure dialog, restores the
                // login view and sends no request.
                if (sServerIP == null)
                {
                    OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                    oneBtnMessageViewModel.Message = (string) TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_FAIL_CONNECTION");
                    oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneBtnMessageViewModel);

                    m_mainThreadDispatcher.BeginInvoke((Action)delegate
                     {
                         loadingPage.Close();
                         IsVisible = true;

                     }, null);

                    return;
                }
                else
                {
                    uint nWebPort = (uint)ptDDNS.nWebPort;
                    // A lookup that returns a web port of 0 is treated the same as a failed
                    // lookup.
                    if (nWebPort == 0)
                    {
                        OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                        oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_FAIL_CONNECTION");
                        oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, oneBtnMessageViewModel);

                        m_mainThreadDispatcher.BeginInvoke((Action)delegate
                        {
                            loadingPage.Close();
                            IsVisible = true;

                        }, null);

                        return;
                    }

                    // The DDNS web port replaces the registry port. The lookup address already
                    // replaced the registry address above.
                    nPort = (int)nWebPort;
                }
            }

            CommonLib.Control.LogInInfo ptLogInInfo = new CommonLib.Control.LogInInfo();

            ptLogInInfo.m_strAddress = sServerIP;
            ptLogInInfo.m_nPort = (uint)nPort;
            ptLogInInfo.m_strID = this.userID;
            ptLogInInfo.m_strPassword = pwBox.Password;
            ptLogInInfo.m_nSMSelectedType = nPort;

            if (isSaveID)
            {
                ptLogInInfo.m_IsSaveID = 1;
            }
            else
            {
                ptLogInInfo.m_IsSaveID = 0;
            }
            
            // A separate copy is stored, so later changes to the force flag on m_logInInfo do not
            // touch the object handed to the messenger and configMan.
            m_logInInfo = (CommonLib.Control.LogInInfo) ptLogInInfo.Copy<BaseObj>();

            this.messenger.SetLoginInfo(ptLogInInfo);
            // Only an empty string ID is rejected here, without contacting the server. A null ID
            // is still sent in the request.
            if (ptLogInInfo.m_strID == "")
            {
                this.m_mainThreadDispatcher.BeginInvoke((Action)delegate
                {
                    this.loadingPage.Close();
                    this.PopupMessage((int)RES_CODE.NO_WRONGID, 0, 0);
                    this.IsVisible = true;
                }, null);
            }
            else
            {
                // Asynchronous: the outcome arrives as a "LogInResponse" message handled by
                // OnLogInResponse.
                this.configMan.RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_IN, new List<BaseObj> { ptLogInInfo });
            }

        }    

        /// <summary>
        /// Opens the server settings dialog modally. Any exception is logged with its message and
        /// stack trace, and the login view stays as it was.
        /// </summary>
        private void ServerSettingExecute()
        {
            try
            {
                ServerSettingViewModel serverSettingViewModel = new ServerSettingViewModel();
                this.dialog.ShowDialog(this, serverSettingViewModel);
            }
            catch (Exception ex)
            {
                LogManager.OutputDebugString(GENERAL_LOG_TYPE.LOG_ERROR, this, "ServerSettingExecute() : " + ex.Message, SUB_LOG_TYPE.EXCEPTION_LOG);
                LogManager.OutputDebugString(GENERAL_LOG_TYPE.LOG_ERROR, this, ex.StackTrace, SUB_LOG_TYPE.EXCEPTION_LOG);
            }
        }
        
        public void LoginViewCloseExecute()                             //Exit Btn
        {
            // configMan is shut down first, then the process ends with exit code 0, so nothing
            // after this runs.
            configMan.Exit(true);
            System.Environment.Exit(0);
        }

        private void OnLogInResponse(Message message)
        {
           
            // The payload is expected to be an object array of three ints: response code, lock
            // time and the server's failure count. The last two are only used by PopupMessage.
            object[] payload = (object[])message.Payload;

            int responseCode = (int)payload[0];
            int nLockTime = (int)payload[1];
            int nLogInFailCnt = (int)payload[2];

            // UNITHELPER_ERR_NOT_FOUND also counts as a successful login. ShowMainWindow uses it
            // to offer the select-page dialog to admin users.
            if (responseCode == (int)RES_CODE.SUCCESS || responseCode == (int)RES_CODE.UNITHELPER_ERR_NOT_FOUND)
            {
                m_nLoginFailCnt = 0;
                this.m_mainThreadDispatcher.BeginInvoke((Action)delegate
                {
                    // The main window is shown before the splash is closed, so the screen is never
                    // empty between the two.
                    ShowMainWindow(responseCode);
                    this.loadingPage.Close ();
                }, null);
            }
            else
            {
                m_nLoginFailCnt++;
                this.m_mainThreadDispatcher.BeginInvoke((Action)delegate
                {
                    this.loadingPage.Close();
                    this.PopupMessage(responseCode, nLockTime, nLogInFailCnt);
                    this.IsVisible = true;
                }, null);
            }

           
        }

        private void ShowMainWindow(int responseCode)
        {
            // The main window view model is resolved from the Unity container and is the same
            // instance the logout handlers resolve and shut down.
            IMainWindowViewModel mainWindowViewModel = App.GetContainer().Resolve<IMainWindowViewModel>();
            Boolean bModuleCorrection = false;
            CommonLib.Channels.UserGroup userGroup = App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup();
            // Admin status needs every bit of PERM_SETUP in the user's permission mask. A mask
            // that has only some of those bits counts as non-admin.
            bool bIsAdminUser = ((((int)userGroup.m_nPermission) & (int)USER_CAP.PERM_SETUP) == (int)USER_CAP.PERM_SETUP);

            if (bIsAdminUser)
            {
                // Only an admin whose login returned UNITHELPER_ERR_NOT_FOUND gets the modal
                // select page. Its dialog result becomes bModuleCorrection, which switches on
                // easy-guide mode.
                if (responseCode == (int)RES_CODE.UNITHELPER_ERR_NOT_FOUND)
                {
                    SelectPageView selectPageView = new SelectPageView();
                    SelectPageViewModel dataContext = new SelectPageViewModel();
                    dataContext.SetInterface(configMan);
                    selectPageView.DataContext = dataContext;

                    // The splash is closed here so it does not cover the modal select page.
                    this.loadingPage.Close();

                    bModuleCorrection = selectPageView.ShowDialog().Value;

                }
            }
     

            // The Closing handler is attached only when the window is first created. Because later
            // logins reuse the window, it is never attached twice.
            if (this.m_mainWindow == null)
            {
                this.m_mainWindow = new ConfigurationManager.View.MainWindow();
                m_mainWindow.Closing += (send, eventarg)=> { mainWindowViewModel.CloseView(send, eventarg); };
            }

            mainWindowViewModel.SetInterface(this.configMan);
            // m_logInInfo is set in LogInExecute, so this path needs a login to have been sent
            // first.
            mainWindowViewModel.SetLogInUser(m_logInInfo.m_strID);
            ((MainWindowViewModel)mainWindowViewModel).IsEasyGuideMode = bModuleCorrection;
            ((MainWindowViewModel)mainWindowViewModel).IsAdminUser = bIsAdminUser;
            this.m_mainWindow.DataContext = mainWindowViewModel;
        

            // The screen is found from the window's handle and then compared with the window size.
            // An edge that is too large is pinned to 0 with manual placement.
            System.Windows.Forms.Screen currScreen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(m_mainWindow).Handle);
            m_mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // For example, on a 1366×768 screen a 1600×900 window gets Top = 0 and Left = 0. A
            // 1200×900 window gets only Top = 0 and stays centred horizontally.
            if(currScreen.Bounds.Width < m_mainWindow.Width || currScreen.Bounds.Height < m_mainWindow.Height)
            {
                if (currScreen.Bounds.Height < m_mainWindow.Height)
                {
                    m_mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    m_mainWindow.Top = 0;
                }

                if (currScreen.Bounds.Width < m_mainWindow.Width)
                {
                    m_mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    m_mainWindow.Left = 0;
                }
            }

            // Subscribers run before the window is shown and before the initial menu is selected.
            if (eSetLicenseCompleted != null) eSetLicenseCompleted(this, new System.EventArgs());

       
            m_mainWindow.Show();
            
            // The login view stays hidden until a logout handler sets IsVisible back to true.
            this.IsVisible = false;

            // Admins start on Registration > DeviceRegistration and others on Layout Management >
            // Map / Layout. Because each Find result is used directly, these strings must match
            // the menu names exactly.
            if(bIsAdminUser)
            {
                
                ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals("Registration")).IsExpanded = true;
                ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.SelectedMenu = ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals("Registration")).SubMenus.ToList().Find(m => m.FullMenuName.Equals("DeviceRegistration"));
                ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.SelectedMenu.IsSelected = true;
                ((MainWindowViewModel)mainWindowViewModel).SelectedConfigViewModel.IsEasyGuideMode = bModuleCorrection;
            }
            else
            {
                ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals("Layout Management")).IsExpanded = true;
                ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.SelectedMenu = ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.TopMenu.ToList().Find(m => m.FullMenuName.Equals("Layout Management")).SubMenus.ToList().Find(m => m.FullMenuName.Equals("Map / Layout"));
                ((MainWindowViewModel)mainWindowViewModel).MainMenuViewModel.SelectedMenu.IsSelected = true;
                ((MainWindowViewModel)mainWindowViewModel).SelectedConfigViewModel.IsEasyGuideMode = bModuleCorrection;
            }
        }

        /// <summary>
        /// Maps a failed login code to a dialog. Most codes only show a message. The
        /// in-use-connection case can send a new LOG_IN request, and the password-change case opens
        /// its own dialog.
        /// </summary>
        private void PopupMessage(int responseCode, int nLockTime, int nLogInFailCnt)
        {
            if (responseCode == (int)RES_CODE.NO_WRONGID || responseCode == 0x1000)        //ID Error
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = ("LOGIN_ID_ERROR.");
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_POP_WRONG_ID");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == (int)RES_CODE.NO_NOTMATCH_PW || responseCode == 0x1001)   //Password Error
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = ("LOGIN_PASSWORD_ERROR");
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_POP_NOTMATCH_PW");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == (int)RES_CODE.NO_INUSE_CONNECTION)                                             //DUPLICATE_CONNECT_MSG
            {
                TwoBtnMessageViewModel twoBtnMessageViewModel = new TwoBtnMessageViewModel();
                twoBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_INUSE_CONNECT");
                twoBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                // If the user confirms, the stored login info is resent with the force flag set.
                // The flag is cleared right after the call, so any later resend of m_logInInfo is
                // not forced. The reply comes back through OnLogInResponse again.
                if (this.dialog.ShowDialog(this, twoBtnMessageViewModel).Value == true)
                {
                    this.m_logInInfo.m_bForceLogIn = true;
                    this.configMan.RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_IN, new List<BaseObj> { m_logInInfo });
                    this.m_logInInfo.m_bForceLogIn = false;
                    return;
                }
                else return;
            }
            else if (responseCode == (int)RES_CODE.NO_USER_CONFLICT)             //DUPLICATE_LOGIN
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = ("DUPLICATE_LOGIN");
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_POP_USER_CONFLICT");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == (int)RES_CODE.NO_MONTHCHECK)             //PASSWORD CHANGE
            {
                // Resolved from the container and given the ID of the attempt that was refused, so
                // the password change applies to that user.
                PasswordChangeViewModel passwordChangeViewModel = App.GetContainer().Resolve<PasswordChangeViewModel>();
                passwordChangeViewModel.setLogInUserID(m_logInInfo.m_strID);

                this.dialog.ShowDialog(this, passwordChangeViewModel);
            }
            else if (responseCode == (int)RES_CODE.NO_ALREADY_CONNECTED)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = ("ALREADY_LOGIN_ADMINGROUP");
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_ALREADY_ADMINGROUP_LOGIN");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == 704)        // PW Locking Check
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                // The failure count and lock time come from the server's response payload, not
                // from the local m_nLoginFailCnt.
                oneBtnMessageViewModel.Message = string.Format((string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_LOGIN_FAIL_NUM"), nLogInFailCnt) + "(" + string.Format((string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_LOGIN_TRY_AGAIN"), nLockTime) + ")";
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == 0x02C1)                // PW Locking Check
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = string.Format((string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_LOGIN_FAIL_NUM"), nLogInFailCnt) + "(" + string.Format((string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_LOGIN_TRY_AGAIN"), nLockTime) + ")";
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == 613)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = (string) TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_NONE_PERMISSION");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == 403)         //CMS ver not equal Ctrl ver
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                string version = CommonLib.CommUtil.GetVersion();
                // Takes the four characters after the first character of the version string. For
                // example, "v1.23.4" gives "1.23".
                string numericVersion = version.Substring(1, 4);
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_ERR_VERSION_INCOMPATIBLE") + "[S/W Version :" + numericVersion + "]";
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else if (responseCode == 711)      //License Case
            {
                // Uses a WinForms form from CommonMessageForms on the primary screen instead of
                // the dialog service that the other cases use.
                var form = new CommonMessageForms.LicenseWarningForm(CommonLib.Language.GetInstance().GetText("IDS_CMS_WARNING"), CommonMessageForms.MSG_IMAGE_TYPE.MSGIMG_WARNING, System.Windows.Forms.Screen.PrimaryScreen, 1);
                form.ShowDialog();
            }

            else
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                // Any other code gets the generic connection-failure text, followed by the
                // translated text for the numeric code in parentheses.
                oneBtnMessageViewModel.Message = (string) TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_FAIL_CONNECTION") + "\n(" + (string) TranslationManager.Instance.TranslationProvider.TranslateErrCode(responseCode.ToString()) + ")";
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
        }

        /// <summary>
        /// Answers the GET_LOGIN_IF request from the constructor. It writes the backing fields
        /// directly, so no property-changed notification is raised for UserID or IsSaveID.
        /// </summary>
        private void OnGetLogInInfo(Message message)
        {
            CommonLib.Control.LogInInfo ptLogInInfo = (CommonLib.Control.LogInInfo)message.Payload;
            this.userID = ptLogInInfo.m_strID;
            if (ptLogInInfo.m_IsSaveID == 1)
            {
                this.isSaveID = true;
            }
            else
            {
                // When the ID is not marked as saved, the ID from the server is discarded and the
                // field is left empty.
                this.isSaveID = false;
                this.userID = ""; 
            }
        }

        private void OnLogoutResponse(Message message)
        {
            try
            {
                // This return is inside the try block, so the finally block still runs: a second
                // call also performs the teardown and clears the busy flag.
                if (m_bLogOuting) return;
                m_bLogOuting = true;

                // The payload is expected to be a boxed int reason code. Codes without a branch
                // below show no dialog and go straight to the teardown in finally.
                int nReasonCode = (int)message.Payload;

                if (nReasonCode == 1091)
                {
                    // Codes 1091 and 4139 first report the device-option operation as no longer in
                    // progress. They also send a LOG_OUT request after the message, while 1095 and
                    // 4127 only show a message.
                    this.messenger.EvtIsInProgressDevOption(false);

                    OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                    oneBtnMessageViewModel.Message = ("LOGIN_ID_ERROR.");
                    oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_HEARTBEAT_FAIL1") + "\n" + (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_HEARTBEAT_FAIL2");
                    oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    this.dialog.ShowDialog(this, oneBtnMessageViewModel); 
                    configMan.RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_OUT, null);
                }
                else if (nReasonCode == 1095)
                {
                    OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                    oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_DISCONNECT_BY_OTHER_USER");
                    oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    this.dialog.ShowDialog(this, oneBtnMessageViewModel);

                }
                else if (nReasonCode == 4127)
                {
                    OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                    oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_LOGIN_AGAIN");
                    oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    this.dialog.ShowDialog(this, oneBtnMessageViewModel);
                }

                else if (nReasonCode == 4139)
                {
                    this.messenger.EvtIsInProgressDevOption(false);

                    OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                    oneBtnMessageViewModel.Message = ("LOGIN_ID_ERROR.");
                    oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_HEARTBEAT_FAIL1") + "\n" + (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_HEARTBEAT_FAIL2") + "\n" + (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_WARNING_SW_UPGRADE");
                    oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    this.dialog.ShowDialog(this, oneBtnMessageViewModel);
                    configMan.RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_OUT, null);

                }
                
            }
            catch (Exception)
            {
            }
            finally
            
            {
                // The teardown always runs, even if a dialog throws, because exceptions in the try
                // block are caught and discarded. It shuts down the main window view model, hides
                // the reused window and clears the password box.
                IMainWindowViewModel mainWindowViewModel = App.GetContainer().Resolve<IMainWindowViewModel>(); 
                if (mainWindowViewModel != null)
                {
                    mainWindowViewModel.Exit(false);
                    mainWindowViewModel.Restart(false);
                }

                if (this.m_mainWindow != null)
                {
                    this.m_mainWindow.Hide();
                }

                if (m_pwBox != null) m_pwBox.Password = string.Empty;
                // The ID is cleared only when the user did not ask to save it. This matches what
                // OnGetLogInInfo does at start-up.
                if (!IsSaveID) UserID = string.Empty;
                this.IsVisible = true;
                // Clearing the flag last lets the next logout message be handled normally.
                m_bLogOuting = false;
            }
        }

        /// <summary>
        /// Handles a logout forced by the server. The payload must be an EventObj, whose response
        /// code chooses the message. Only code 981 also sends a LOG_OUT request.
        /// </summary>
        private void OnForceLogoutResponse(Message message)
        {
            if (m_bLogOuting) return;
            m_bLogOuting = true;

            EventObj evtMsg = (EventObj)message.Payload;
            if (981 == (int)evtMsg.m_nResCode)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_FEDERATION_CHANGE");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
                configMan.RequestCall(REQ_TYPE.MAIN, SUB_REQ_TYPE.LOG_OUT, null);
            }
            else if (4138 == (int)evtMsg.m_nResCode)      // License
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_LICENSE_CHANGE");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
            else
            {
                // The name of whoever caused the disconnect comes from the first item of
                // m_lstData, read as a User. With no data, empty brackets are shown.
                string strBy = "";
				if (evtMsg.m_lstData != null && evtMsg.m_lstData.Count > 0)
                { 
                    User ptUser = (User)evtMsg.m_lstData[0];
                    strBy = ptUser.m_strUserName;
                }

                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_DISCONNECT_BY_OTHER_USER") + "[" + strBy + "]";
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, oneBtnMessageViewModel);
            }

            // Same teardown as the finally block in OnLogoutResponse, but here it runs only if the
            // dialogs above complete without an exception.
            IMainWindowViewModel mainWindowViewModel = App.GetContainer().Resolve<IMainWindowViewModel>();
            mainWindowViewModel.Exit(false);
            mainWindowViewModel.Restart(false);

            if (this.m_mainWindow != null)
            {
                this.m_mainWindow.Hide();
            }

            if (m_pwBox != null) m_pwBox.Password = string.Empty;
            if (!IsSaveID) UserID = string.Empty;
            this.IsVisible = true;
            m_bLogOuting = false;
        }
        #endregion
    }
}
