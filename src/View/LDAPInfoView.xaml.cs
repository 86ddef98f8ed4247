using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class LDAPInfoView : UserControl
    {
        public LDAPInfoView()
        {
            InitializeComponent();
        }
    }
}
