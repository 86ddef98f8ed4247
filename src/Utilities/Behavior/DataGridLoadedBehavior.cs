/*
 * Behavior that hides a license-dependent column of the camera grid once the grid set in its
 * DataGrid property has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    public class DataGridLoadedBehavior : Behavior<FrameworkElement>
    {
        // Using a DependencyProperty as the backing store for DataGrid.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataGridProperty =
            DependencyProperty.Register("DataGrid", typeof(DataGrid), typeof(DataGridLoadedBehavior), new PropertyMetadata(null));

        public DataGrid DataGrid
        {
            get { return (DataGrid)GetValue(DataGridProperty); }
            set { SetValue(DataGridProperty, value); }
        }

        /// <summary>
        /// Subscribes only if DataGrid is already set when the behavior attaches; a grid assigned
        /// later gets no Loaded handler from this code.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            if (DataGrid != null)
            {
                DataGrid.Loaded += new RoutedEventHandler(DataGrid_Loaded);
            }
        }

        /// <summary>
        /// Acts only on the grid named dataGrid_Camera_org, hiding column index 10 when the OOSC
        /// license check fails. The grid must have at least 11 columns by then, and
        /// Visibility.Hidden keeps the column's space in the layout.
        /// </summary>
        void DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataGrid.Name == "dataGrid_Camera_org")
            {
                if (!CommonLib.LicenseHandler.CheckActivation(CommonLib.LICENSE_CAP.OOSC))
                    DataGrid.Columns[10].Visibility = Visibility.Hidden;
            } 
        }        

    }
}
