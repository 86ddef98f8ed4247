/*
 * Backs a small options dialog. Its IPS checkbox starts from the static INI_VALUE.DISPLAY_IPS; on
 * OK, the checkbox value is written to both DISPLAY_IPS and SETUP_FPS_FRAMERATE, and the window
 * closes with a true result. The configuration manager and messenger services are resolved from
 * the application container in the constructor.
 */
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Input;


namespace ConfigurationManager.ViewModel
{
    public class SetIniValueViewModel : ObservableObject
    {
        #region Members
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;

        private bool isCheckedEventLog;
        public bool IsCheckedEventLog
        {
            get { return isCheckedEventLog; }
            set
            {
                isCheckedEventLog = value;
                RaisePropertyChanged("IsCheckedEventLog");
            }
        }

        private bool isCheckedLog;
        public bool IsCheckedLog
        {
            get { return isCheckedLog; }
            set
            {
                isCheckedLog = value;
                RaisePropertyChanged("IsCheckedLog");
            }
        }

        private bool isCheckedIPS;
        public bool IsCheckedIPS
        {
            get { return isCheckedIPS; }
            set
            {
                isCheckedIPS = value;
                RaisePropertyChanged("IsCheckedIPS");
            }
        }
        #endregion

        public SetIniValueViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();

            IsCheckedIPS = INI_VALUE.DISPLAY_IPS;
        }

        #region Command
        public ICommand OKCommand
        {
            get { return new RelayCommand<Window>((window) => OKExecute(window)); }
        }
        private void OKExecute(Window messageWindow)
        {
            // These are static INI_VALUE fields, so code elsewhere in the process that reads them
            // after OK sees the new value.
            INI_VALUE.DISPLAY_IPS = IsCheckedIPS;
            INI_VALUE.SETUP_FPS_FRAMERATE = IsCheckedIPS;

            // Setting DialogResult before Close lets the caller of ShowDialog tell OK apart from a
            // plain close.
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }
        #endregion
    }
}
