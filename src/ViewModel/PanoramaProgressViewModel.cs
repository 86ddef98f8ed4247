/*
 * Holds the bindable state of a progress dialog for a panorama operation: a numeric progress
 * value, a status text, a percentage text, and the enabled state of its OK and Cancel buttons. The
 * progress, status and percentage values are only set from outside this class. The dialog starts
 * with OK disabled and Cancel enabled. OK closes the window with a true DialogResult, while Cancel
 * first asks the messenger to cancel the panorama and then closes the same way; both commands
 * afterwards disable both buttons.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
{
    public class PanoramaProgressViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;


        private int progresValue;
        private string status;
        private string progressPercentage;
        private bool okBtnIsEnabled;
        private bool cancelBtnIsEnabled;

        public PanoramaProgressViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            // OK stays disabled unless outside code enables it, while Cancel is available from the
            // start.
            OKBtnIsEnabled = false;
            CancelBtnIsEnabled = true;
        }

        public int ProgressValue
        {
            get
            {
                return progresValue;
            }
            set
            {
                progresValue = value;
                RaisePropertyChanged("ProgressValue");
            }
        }

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                RaisePropertyChanged("Status");
            }
        }

        public string ProgressPercentage
        {
            // The percentage is kept as text, separate from the numeric ProgressValue, so the two
            // are not derived from each other here.
            get
            {
                return progressPercentage;
            }
            set
            {
                progressPercentage = value;
                RaisePropertyChanged("ProgressPercentage");
            }
        }


        public bool OKBtnIsEnabled
        {
            get
            {
                return okBtnIsEnabled;
            }
            set
            {
                okBtnIsEnabled = value;

                RaisePropertyChanged("OKBtnIsEnabled");
            }
        }

        public bool CancelBtnIsEnabled
        {
            get
            {
                return cancelBtnIsEnabled;
            }
            set
            {
                cancelBtnIsEnabled = value;

                RaisePropertyChanged("CancelBtnIsEnabled");
            }
        }


        private void OKExecute(Window messageWindow)
        {
            messageWindow.DialogResult = true;
            messageWindow.Close();

            // Buttons are disabled after Close, so both stay off if the same view model is shown
            // again.
            OKBtnIsEnabled = false;
            CancelBtnIsEnabled = false;
        }

        private void CancelExecute(Window messageWindow)
        {
            // The cancel request goes out before the window closes; the dialog then reports a true
            // result, just as OK does.
            messenger.ReqCancelPano(true);
            messageWindow.DialogResult = true;
            messageWindow.Close();

            OKBtnIsEnabled = false;
            CancelBtnIsEnabled = false;
        }

        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand<Window>((Window window) => OKExecute(window));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand<Window>((Window window) => CancelExecute(window));
            }
        }

    }
}
