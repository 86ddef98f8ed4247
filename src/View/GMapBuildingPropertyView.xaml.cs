using System;
using System.Windows;
using System.Windows.Input;
using DllGoogleMapViewerMan.Model;

namespace ConfigurationManager.View
{
    public partial class GMapBuildingPropertyView : Window
    {
        public GMapBuilding GMapBuilding { get; private set; }

        public GMapBuildingPropertyView(GMapBuilding gmapBuilding)
        {
            InitializeComponent();

            if (gmapBuilding == null)
            {
                GMapBuilding = new GMapBuilding();
                GMapBuilding.ID = Guid.NewGuid().ToString();
            }
            else
            {
                GMapBuilding = gmapBuilding.Clone() as GMapBuilding;
                xTextBoxName.Text = GMapBuilding.Name;
            }
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(xTextBoxName.Text))
                return;

            GMapBuilding.Name = xTextBoxName.Text;
            DialogResult = true;
        }

        private void xButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
