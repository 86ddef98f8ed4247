using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class MainMenuViewModel : ObservableObject
    {
        #region -- Field --
        private IMessengerService messenger;
        private MainMenuModel selectedMenu;
        private bool isEasyGuide;
        #endregion

        public MainMenuViewModel()
        {
            messenger = App.GetContainer().Resolve<IMessengerService>();
            TopMenu = new LicensedMenus();
            TopMenu.CollectionChanged += OnMenusChanged;
            foreach (MainMenuModel menu in App.GetContainer().Resolve<IEnumerable<MainMenuModel>>())
                TopMenu.Add(menu);
        }

        #region -- Property --
        public ObservableCollection<MainMenuModel> TopMenu { get; private set; }

        // selecting a screen's menu asks MainWindowViewModel to show that screen
        public MainMenuModel SelectedMenu
        {
            get { return selectedMenu; }
            set
            {
                MainMenuModel oldMenu = selectedMenu;
                selectedMenu = value;
                RaisePropertyChanged("SelectedMenu");

                if (value != null)
                    messenger.ChangeConfigView(new string[] { oldMenu == null ? string.Empty : oldMenu.FullMenuName, value.FullMenuName });
            }
        }

        public bool IsEasyGuide
        {
            get { return isEasyGuide; }
            set
            {
                isEasyGuide = value;
                RaisePropertyChanged("IsEasyGuide");
            }
        }
        #endregion

        // a menu is selected through its IsSelected (the tree's item binding, or the code); watch every menu, also those added later
        private void OnMenusChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;

            foreach (MainMenuModel menu in e.NewItems)
                Watch(menu);
        }

        private void Watch(MainMenuModel menu)
        {
            menu.PropertyChanged -= OnMenuPropertyChanged;
            menu.PropertyChanged += OnMenuPropertyChanged;
            menu.SubMenus.CollectionChanged -= OnMenusChanged;
            menu.SubMenus.CollectionChanged += OnMenusChanged;

            foreach (MainMenuModel subMenu in menu.SubMenus)
                Watch(subMenu);
        }

        private void OnMenuPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MainMenuModel menu = (MainMenuModel)sender;

            if (e.PropertyName == "IsSelected" && menu.IsSelected && menu.SubMenus.Count == 0 && menu != selectedMenu)
                SelectedMenu = menu;
        }

        // a menu that carries a licence capability is shown only where the licence grants it
        private class LicensedMenus : ObservableCollection<MainMenuModel>
        {
            protected override void InsertItem(int index, MainMenuModel item)
            {
                if (item.LicenseCap == null || LicenseHandler.CheckActivation(item.LicenseCap.Value))
                    base.InsertItem(index, item);
            }
        }
    }
}
