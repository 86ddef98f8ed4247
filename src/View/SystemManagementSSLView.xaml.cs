using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class SystemManagementSSLView : UserControl
    {
        public SystemManagementSSLView()
        {
            InitializeComponent();
        }
    }
}
