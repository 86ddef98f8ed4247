using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class EventOptionView : UserControl
    {
        public EventOptionView()
        {
            InitializeComponent();
        }
    }
}
