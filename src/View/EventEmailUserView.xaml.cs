using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class EventEmailUserView : UserControl
    {
        public EventEmailUserView()
        {
            InitializeComponent();
        }
    }
}
