using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class LDAPRegistrationView : UserControl
    {
        public LDAPRegistrationView()
        {
            InitializeComponent();
        }
    }
}
