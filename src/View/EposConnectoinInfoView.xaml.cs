using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class EposConnectoinInfoView : UserControl
    {
        public EposConnectoinInfoView()
        {
            InitializeComponent();
        }
    }
}
