using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class UserGroupInfoView : UserControl
    {
        public UserGroupInfoView()
        {
            InitializeComponent();
        }
    }
}
