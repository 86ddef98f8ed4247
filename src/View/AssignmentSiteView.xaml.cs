using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class AssignmentSiteView : UserControl
    {
        public AssignmentSiteView()
        {
            InitializeComponent();
        }
    }
}
