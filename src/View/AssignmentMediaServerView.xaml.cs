using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class AssignmentMediaServerView : UserControl
    {
        public AssignmentMediaServerView()
        {
            InitializeComponent();
        }
    }
}
