using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class FederationConfigurationView : UserControl
    {
        public FederationConfigurationView()
        {
            InitializeComponent();
        }
    }
}
