using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class SiteRegistrationView : UserControl
    {
        public SiteRegistrationView()
        {
            InitializeComponent();
        }
    }
}
