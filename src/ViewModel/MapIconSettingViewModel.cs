using System.Windows;
using System.Windows.Input;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    public class MapIconSettingViewModel : ObservableObject
    {
        public MapLayout mapLayout;

        public MapIconSettingViewModel(MapLayout mapLayout)
        {
            this.mapLayout = mapLayout;
        }

        public string Name
        {
            get { return mapLayout.m_strName; }
            set
            {
                mapLayout.m_strName = value;
                RaisePropertyChanged("Name");
            }
        }

        public string PicFilePath
        {
            get { return mapLayout.m_strPicFilePath; }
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
