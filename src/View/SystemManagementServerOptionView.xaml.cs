using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class SystemManagementServerOptionView : UserControl
    {
        public SystemManagementServerOptionView()
        {
            InitializeComponent();
        }
    }
}
