using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class IPInstallView : UserControl
    {
        public IPInstallView()
        {
            InitializeComponent();
        }
    }
}
