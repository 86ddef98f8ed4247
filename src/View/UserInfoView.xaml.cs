using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class UserInfoView : UserControl
    {
        public UserInfoView()
        {
            InitializeComponent();
        }
    }
}
