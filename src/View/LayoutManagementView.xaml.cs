using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class LayoutManagementView : UserControl
    {
        public LayoutManagementView()
        {
            InitializeComponent();
        }
    }
}
