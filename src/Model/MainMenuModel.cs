using System.Collections.ObjectModel;
using CommonLib;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class MainMenuModel : ObservableObject
    {
        private bool isSelected;
        private bool isExpanded;

        public MainMenuModel(string menuName, string fullMenuName, bool isEasyGuideMenu)
        {
            MenuName = menuName;
            FullMenuName = fullMenuName;
            SubMenus = new ObservableCollection<MainMenuModel>();
        }

        public MainMenuModel(string menuName, string fullMenuName, bool isEasyGuideMenu, bool isLayoutMenu) : this(menuName, fullMenuName, isEasyGuideMenu)
        {
        }

        public MainMenuModel(string menuName, string fullMenuName, bool isEasyGuideMenu, LICENSE_CAP licenseCap) : this(menuName, fullMenuName, isEasyGuideMenu)
        {
            LicenseCap = licenseCap;
        }

        public string MenuName { get; private set; }
        public string FullMenuName { get; private set; }
        public LICENSE_CAP? LicenseCap { get; private set; }
        public ObservableCollection<MainMenuModel> SubMenus { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }
    }
}
