using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    public class TwoBtnMessageViewModel : OneBtnMessageViewModel
    {
        #region -- Field --
        private Visibility isNoteTextBoxVisible = Visibility.Collapsed;
        private string note;
        private bool isMSCamera;
        private bool isCheckedDelRecordFile;
        #endregion

        #region -- Property --
        public Visibility IsNoteTextBoxVisible
        {
            get { return isNoteTextBoxVisible; }
            set
            {
                isNoteTextBoxVisible = value;
                RaisePropertyChanged("IsNoteTextBoxVisible");
            }
        }

        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                RaisePropertyChanged("Note");
            }
        }

        // shows the "delete the recordings too" check box
        public bool IsMSCamera
        {
            get { return isMSCamera; }
            set
            {
                isMSCamera = value;
                RaisePropertyChanged("IsMSCamera");
            }
        }

        public bool IsCheckedDelRecordFile
        {
            get { return isCheckedDelRecordFile; }
            set
            {
                isCheckedDelRecordFile = value;
                RaisePropertyChanged("IsCheckedDelRecordFile");
            }
        }
        #endregion

        public ICommand CancelCommand
        {
            get { return new RelayCommand<Window>(w => w.DialogResult = false); }
        }
    }
}
