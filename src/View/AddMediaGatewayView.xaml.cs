using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class AddMediaGatewayView : UserControl
    {
        public AddMediaGatewayView()
        {
            InitializeComponent();
        }
    }
}
