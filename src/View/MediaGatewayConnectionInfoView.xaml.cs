using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class MediaGatewayConnectionInfoView : UserControl
    {
        public MediaGatewayConnectionInfoView()
        {
            InitializeComponent();
        }
    }
}
