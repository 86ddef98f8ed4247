using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class EventActionView : UserControl
    {
        public EventActionView()
        {
            InitializeComponent();
        }
    }
}
