using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class SensorConnectionInfoView : UserControl
    {
        public SensorConnectionInfoView()
        {
            InitializeComponent();
        }
    }
}
