using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class FederationApprovalView : UserControl
    {
        public FederationApprovalView()
        {
            InitializeComponent();
        }
    }
}
