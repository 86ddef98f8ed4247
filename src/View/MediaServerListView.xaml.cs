using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class MediaServerListView : UserControl
    {
        public MediaServerListView()
        {
            InitializeComponent();
        }
    }
}
