using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class BackupOptionView : UserControl
    {
        public BackupOptionView()
        {
            InitializeComponent();
        }
    }
}
