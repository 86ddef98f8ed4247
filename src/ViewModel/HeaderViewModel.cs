using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class HeaderViewModel : ObservableObject
    {
        #region -- Field --
        private IDialogService dialog;
        private string logInUserName;
        #endregion

        public HeaderViewModel()
        {
            dialog = App.GetContainer().Resolve<IDialogService>();
        }

        public string LogInUserName
        {
            get { return logInUserName; }
            private set
            {
                logInUserName = value;
                RaisePropertyChanged("LogInUserName");
            }
        }

        public void SetLogInUserName(string userName)
        {
            LogInUserName = userName;
        }

        public ICommand LogOutCommand
        {
            get { return new RelayCommand(LogOutExecute); }
        }

        // ProgressView asks; its OK sends the log-out and the answers that bring back the login window
        private void LogOutExecute()
        {
            ProgressViewModel progress = new ProgressViewModel();
            progress.Status = (string)TranslationManager.Instance.Translate("IDS_CMS_LOGOUT");
            progress.IsReqLogOut = true;
            progress.OKBtnIsEnabled = true;
            dialog.ShowDialog(this, progress);
        }
    }
}
