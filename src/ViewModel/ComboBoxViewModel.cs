using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    public class ComboBoxViewModel : ObservableObject
    {
        #region -- Field --
        private ObservableCollection<string> sourceValues;
        private string selectedValue;
        #endregion

        #region -- Property --
        public ObservableCollection<string> SourceValues
        {
            get { return sourceValues; }
            set
            {
                sourceValues = value;
                RaisePropertyChanged("SourceValues");
            }
        }

        public string SelectedValue
        {
            get { return selectedValue; }
            set
            {
                selectedValue = value;
                RaisePropertyChanged("SelectedValue");
            }
        }
        #endregion

        public ICommand OKCommand
        {
            get { return new RelayCommand<Window>(w => w.DialogResult = true); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand<Window>(w => w.DialogResult = false); }
        }

        public void Dispose()
        {
            SourceValues = null;
        }
    }
}
