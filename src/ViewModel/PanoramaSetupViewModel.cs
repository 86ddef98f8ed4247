using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class PanoramaSetupViewModel : ObservableObject
    {
        #region -- Field --
        private int panStart;
        private int panEnd;
        private int tiltStart;
        private int tiltEnd;
        private int panInterval;
        private int tiltInterval;
        private float panFov;
        private float tiltFov;
        private bool isManualInputForPan;
        #endregion

        #region -- Property --
        public int PanStart
        {
            get { return panStart; }
            set { panStart = value; RaisePropertyChanged("PanStart"); }
        }

        public int PanEnd
        {
            get { return panEnd; }
            set { panEnd = value; RaisePropertyChanged("PanEnd"); }
        }

        public int TiltStart
        {
            get { return tiltStart; }
            set { tiltStart = value; RaisePropertyChanged("TiltStart"); }
        }

        public int TiltEnd
        {
            get { return tiltEnd; }
            set { tiltEnd = value; RaisePropertyChanged("TiltEnd"); }
        }

        public int PanInterval
        {
            get { return panInterval; }
            set { panInterval = value; RaisePropertyChanged("PanInterval"); }
        }

        public int TiltInterval
        {
            get { return tiltInterval; }
            set { tiltInterval = value; RaisePropertyChanged("TiltInterval"); }
        }

        public float PanFov
        {
            get { return panFov; }
            set { panFov = value; RaisePropertyChanged("PanFov"); }
        }

        public float TiltFov
        {
            get { return tiltFov; }
            set { tiltFov = value; RaisePropertyChanged("TiltFov"); }
        }

        public bool IsManualInputForPan
        {
            get { return isManualInputForPan; }
            set { isManualInputForPan = value; RaisePropertyChanged("IsManualInputForPan"); }
        }
        #endregion

        // EditLayoutView.CreatePanoramaImage listens: true starts the scan, false keeps the values only
        public ICommand OKCommand
        {
            get { return new RelayCommand<Window>(w => Close(w, true)); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand<Window>(w => Close(w, false)); }
        }

        private void Close(Window window, bool createImage)
        {
            window.DialogResult = createImage;
            App.GetContainer().Resolve<IMessengerService>().CreatePanoramaImage(createImage);
        }
    }
}
