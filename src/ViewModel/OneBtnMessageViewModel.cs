using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    public class OneBtnMessageViewModel : ObservableObject
    {
        #region -- Field --
        private string title;
        private string message;
        private IMAGE_TYPE messageType;
        #endregion

        #region -- Property --
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                RaisePropertyChanged("Message");
            }
        }

        public IMAGE_TYPE MessageType
        {
            get { return messageType; }
            set
            {
                messageType = value;
                RaisePropertyChanged("MessageType");
            }
        }
        #endregion

        public ICommand OKCommand
        {
            get { return new RelayCommand<Window>(w => w.DialogResult = true); }
        }
    }
}
