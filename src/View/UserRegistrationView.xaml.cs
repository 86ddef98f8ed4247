using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class UserRegistrationView : UserControl
    {
        public UserRegistrationView()
        {
            InitializeComponent();
        }
    }
}
