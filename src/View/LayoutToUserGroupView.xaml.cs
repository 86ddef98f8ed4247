using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class LayoutToUserGroupView : UserControl
    {
        public LayoutToUserGroupView()
        {
            InitializeComponent();
        }
    }
}
