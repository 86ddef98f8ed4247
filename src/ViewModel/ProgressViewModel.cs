/*
 * Backs a progress dialog, exposing a progress value and status text for binding and an OK command
 * whose button starts disabled until a caller sets OKBtnIsEnabled. Pressing OK closes the dialog
 * with a true result. If IsReqLogOut was set beforehand, it reads system info from the XML
 * database file, sends a logout request and raises the logout messages. Both flags are then
 * cleared, so the next use starts with the button disabled and no logout pending.
 */
namespace ConfigurationManager.ViewModel
{
    using ConfigurationManager.Infrastructure;
    using Microsoft.Practices.Unity;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;

    public class ProgressViewModel : ObservableObject
    {
        /// <summary>
        /// Resolved from the application container while the object is being constructed, so the
        /// container must be ready before this view model is created.
        /// </summary>
        private readonly Interface.IConfigurationMan configMan = App.GetContainer().Resolve<Interface.IConfigurationMan>(new ResolverOverride[0]);
        private bool isReqLogOut;
        private readonly Interface.IMessengerService messenger = App.GetContainer().Resolve<Interface.IMessengerService>(new ResolverOverride[0]);
        private bool okBtnIsEnabled;
        private int progresValue;
        private string status;

        public ProgressViewModel()
        {
            this.OKBtnIsEnabled = false;
        }

        /// <summary>
        /// The command parameter must be the dialog Window itself, because its DialogResult and
        /// Close are used directly.
        /// </summary>
        private void OKExecute(Window messageWindow)
        {
            messageWindow.DialogResult = true;
            messageWindow.Close();
            // The logout branch runs only after the window has been closed, so the dialog is gone
            // before the logout messages go out.
            if (this.IsReqLogOut)
            {
                CommonLib.XMLManager manager = new CommonLib.XMLManager(CommonLib.CommUtil.GetDBFilePathRegValue());
                CommonLib.Control.LogInInfo logInInfo = manager.GetLogInInfo();
                CommonLib.Channels.SystemInfo systemInfo = manager.GetSystemInfo();
                // The device-name setting from the stored system info is applied to the
                // application before the logout request is sent.
                App.SetUseDeviceName(systemInfo.m_bViewCamName2);
                this.configMan.RequestCall(CommonLib.REQ_TYPE.REQ_LOGOUT, CommonLib.SUB_REQ_TYPE.NONE, new System.Collections.Generic.List<CommonLib.BaseObj>());
                // Raises the logout response and then the main-window-close response, both with
                // SUCCESS, in that order.
                this.messenger.OnLogoutResponse(CommonLib.RES_CODE.SUCCESS);
                this.messenger.OnMainWindowCloseByLogoutResponse(CommonLib.RES_CODE.SUCCESS);
            }
            // Both flags are reset on every OK, whether or not a logout was sent.
            this.OKBtnIsEnabled = false;
            this.IsReqLogOut = false;
        }

        public bool IsReqLogOut
        {
            get => 
                this.isReqLogOut;
            set
            {
                this.isReqLogOut = value;
                base.RaisePropertyChanged("IsReqLogOut");
            }
        }

        public bool OKBtnIsEnabled
        {
            get => 
                this.okBtnIsEnabled;
            set
            {
                this.okBtnIsEnabled = value;
                base.RaisePropertyChanged("OKBtnIsEnabled");
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand that forwards its Window parameter to OKExecute.
        /// </summary>
        public ICommand OKCommand =>
            new RelayCommand<Window>(window => this.OKExecute(window));

        public int ProgressValue
        {
            get => 
                this.progresValue;
            set
            {
                this.progresValue = value;
                base.RaisePropertyChanged("ProgressValue");
            }
        }

        public string Status
        {
            get => 
                this.status;
            set
            {
                this.status = value;
                base.RaisePropertyChanged("Status");
            }
        }
    }
}
