using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class SiteToBackupView : UserControl
    {
        public SiteToBackupView()
        {
            InitializeComponent();
        }
    }
}
