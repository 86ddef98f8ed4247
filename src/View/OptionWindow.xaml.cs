using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class OptionWindow : Window
    {
        public OptionWindow()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);
            ConfigurationManager.ViewModel.OptionViewModel vm = DataContext as ConfigurationManager.ViewModel.OptionViewModel;
            if (vm != null)
                vm.OptionWindow = this;
        }
    }
}
