using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class TransactionServerConnectionInfoView : UserControl
    {
        public TransactionServerConnectionInfoView()
        {
            InitializeComponent();
        }
    }
}
