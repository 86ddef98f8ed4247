using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class SiteToUserGroupView : UserControl
    {
        public SiteToUserGroupView()
        {
            InitializeComponent();
        }
    }
}
