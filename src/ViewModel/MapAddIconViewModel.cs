using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using Microsoft.Win32;

namespace ConfigurationManager.ViewModel
{
    public class MapAddIconViewModel : ObservableObject
    {
        #region -- Field --
        private string name;
        private string path;
        #endregion

        #region -- Property --
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Path
        {
            get { return path; }
            private set
            {
                path = value;
                RaisePropertyChanged("Path");
            }
        }
        #endregion

        public ICommand BrowseCommand
        {
            get { return new RelayCommand(BrowseExecute); }
        }

        private void BrowseExecute()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Image Files|*.bmp;*.jpg;*.jpeg;*.png;*.gif";
            if (fileDialog.ShowDialog() == true)
                Path = fileDialog.FileName;
        }

        public ICommand OKCommand
        {
            get { return new RelayCommand<Window>(w => w.DialogResult = true); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand<Window>(w => w.DialogResult = false); }
        }
    }
}
