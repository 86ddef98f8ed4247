using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class RenameCamerasPopUpViewModel : ObservableObject
    {
        #region -- Field --
        private string nameToReplace;
        private bool checkedForChangeCameras = true;
        private bool checkedForChangeSensors;
        private bool checkedForChangeAlarms;
        #endregion

        #region -- Property --
        public string NameToReplace
        {
            get { return nameToReplace; }
            set
            {
                nameToReplace = value;
                RaisePropertyChanged("NameToReplace");
            }
        }

        public bool CheckedForChangeCameras
        {
            get { return checkedForChangeCameras; }
            set
            {
                checkedForChangeCameras = value;
                RaisePropertyChanged("CheckedForChangeCameras");
            }
        }

        public bool CheckedForChangeSensors
        {
            get { return checkedForChangeSensors; }
            set
            {
                checkedForChangeSensors = value;
                RaisePropertyChanged("CheckedForChangeSensors");
            }
        }

        public bool CheckedForChangeAlarms
        {
            get { return checkedForChangeAlarms; }
            set
            {
                checkedForChangeAlarms = value;
                RaisePropertyChanged("CheckedForChangeAlarms");
            }
        }
        #endregion

        public ICommand OKCommand
        {
            get { return new RelayCommand<Window>(OKExecute); }
        }

        private void OKExecute(Window window)
        {
            window.DialogResult = true;
            App.GetContainer().Resolve<IMessengerService>().RenameCameras(true, NameToReplace);
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand<Window>(w => w.DialogResult = false); }
        }
    }
}
