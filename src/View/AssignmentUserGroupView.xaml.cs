using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class AssignmentUserGroupView : UserControl
    {
        public AssignmentUserGroupView()
        {
            InitializeComponent();
        }
    }
}
