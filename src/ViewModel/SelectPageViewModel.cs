/*
 * Backs the start-up page choice. The easy-guide and standard commands close the passed window
 * with DialogResult true or false, so the caller of ShowDialog can branch on the choice. Quit
 * sends a logout and ends the process. SetInterface must be called before QuitCommand executes,
 * because configMan is assigned only there.
 */
namespace ConfigurationManager.ViewModel
{
    using ConfigurationManager;
    using ConfigurationManager.Infrastructure;
    using ConfigurationManager.Infrastructure.Localization;
    using ConfigurationManager.Interface;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;

    public class SelectPageViewModel : ObservableObject
    {
        private IConfigurationMan configMan;

        public void SetInterface(IConfigurationMan interfaceConfigMan)
        {
            this.configMan = interfaceConfigMan;
        }

        private void EasyGuideExecute(Window selectPageWindow)
        {
            selectPageWindow.DialogResult = true;
            selectPageWindow.Close();
        }

        private void StandardExecute(Window selectPageWindow)
        {
            selectPageWindow.DialogResult = false;
            selectPageWindow.Close();
        }

        private void QuitExecute()
        {
            this.configMan.RequestCall(CommonLib.REQ_TYPE.REQ_LOGOUT, CommonLib.SUB_REQ_TYPE.NONE, null);
            // Ends the process with exit code 0 straight after the logout request is issued.
            Environment.Exit(0);
        }

        public ICommand EasyGuideCommand =>
            new RelayCommand<Window>(window => this.EasyGuideExecute(window));

        public ICommand QuitCommand =>
            new RelayCommand(() => this.QuitExecute());

        public ICommand StandardCommand =>
            new RelayCommand<Window>(window => this.StandardExecute(window));
    }
}
