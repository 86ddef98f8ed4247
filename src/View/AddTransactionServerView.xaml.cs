using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class AddTransactionServerView : UserControl
    {
        public AddTransactionServerView()
        {
            InitializeComponent();
        }
    }
}
