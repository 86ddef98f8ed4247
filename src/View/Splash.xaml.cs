using System.Windows;

namespace ConfigurationManager.View
{
    public partial class Splash : Window
    {
        public Splash()
        {
            InitializeComponent();
        }
    }
}
