using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class AssignmentBackupView : UserControl
    {
        public AssignmentBackupView()
        {
            InitializeComponent();
        }
    }
}
