using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class EventRegistrationView : UserControl
    {
        public EventRegistrationView()
        {
            InitializeComponent();
        }
    }
}
