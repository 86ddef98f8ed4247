using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class GMapServerRegisterView : UserControl
    {
        public GMapServerRegisterView()
        {
            InitializeComponent();
        }
    }
}
