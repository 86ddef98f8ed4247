using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class PresetGroupView : UserControl
    {
        public PresetGroupView()
        {
            InitializeComponent();
        }
    }
}
