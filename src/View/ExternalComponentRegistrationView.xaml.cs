using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class ExternalComponentRegistrationView : UserControl
    {
        public ExternalComponentRegistrationView()
        {
            InitializeComponent();
        }
    }
}
