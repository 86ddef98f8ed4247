using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class PresetView : UserControl
    {
        public PresetView()
        {
            InitializeComponent();
        }
    }
}
