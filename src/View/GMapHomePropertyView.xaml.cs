/*
 * Lets the user set the map's home view: a zoom level and a centre point. The centre can be typed
 * either as decimal degrees or as degrees, minutes and seconds with hemisphere combo boxes. Two
 * radio buttons choose which grid is shown. When a home is passed in, its clone fills both forms,
 * using the converter for the DMS form. On OK, the zoom and the visible form are read back and
 * stored in GMapHome, which the caller reads after a true result.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.View;

using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Model.Layers;

using DllGoogleMapViewerMan.Util;

using PanoramaLayoutMediator.Manager;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapHomePropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapHomePropertyView : Window
    {
        /// <summary>
        /// Stays null when no home was passed in, until OK creates one; otherwise it holds the
        /// clone, never the caller's object.
        /// </summary>
        public GMapHome GMapHome { get; private set; }


        /// <summary>
        /// Constructure
        /// </summary>
        public GMapHomePropertyView(GMapHome gmapHome)
        {
            InitializeComponent();
            this.FontFamily = new System.Windows.Media.FontFamily(CommonLib.CommUtil.GetDefaultFont());

            // Both the decimal boxes and the DMS boxes are filled, so either form shows the same
            // point when the user switches.
            if (gmapHome != null)
            {
                GMapHome = gmapHome.Clone() as GMapHome;
                xComboBoxZoomLevel.Text = GMapHome.ZoomLevel.ToString();
                xTextBoxDDDLat.Text = GMapHome.CenterLatLng.Lat.ToString();
                xTextBoxDDDLng.Text = GMapHome.CenterLatLng.Lng.ToString();

                RefreshDMS(GMapHome.CenterLatLng.Lat, GMapHome.CenterLatLng.Lng);
            }

            // Each handler shows its own grid and collapses the other, so only one input form is
            // visible after a switch.
            xRadioButtonPositionDMS.Checked += xRadioButtonPositionDMS_Checked;
            xRadioButtonPositionDDD.Checked += xRadioButtonPositionDDD_Checked;

        }

        /// <summary>
        /// 이벤트 
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        void xRadioButtonPositionDMS_Checked( object sender, RoutedEventArgs e )
        {
            xGridPositionDMS.Visibility = System.Windows.Visibility.Visible;
            xGridPositionDDD.Visibility = System.Windows.Visibility.Collapsed;
        }
        void xRadioButtonPositionDDD_Checked( object sender, RoutedEventArgs e )
        {
            xGridPositionDDD.Visibility = System.Windows.Visibility.Visible;
            xGridPositionDMS.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Builds a DmsLocation from the six boxes and converts it to decimal. It then negates each
        /// axis whose hemisphere combo has index 1 selected.
        /// </summary>
        private DecimalLocation ConvertDMSToDDD()
        {
            int dmsLatD = 0;
            int dmsLatM = 0;
            double dmsLatS = 0;

            // A box that fails to parse, including an empty one, leaves its value at 0, so this
            // conversion never rejects input.
            Int32.TryParse( xTextBoxDMSLatD.Text, out dmsLatD );
            Int32.TryParse( xTextBoxDMSLatM.Text, out dmsLatM );
            Double.TryParse( xTextBoxDMSLatS.Text, out dmsLatS );

            int dmsLngD = 0;
            int dmsLngM = 0;
            double dmsLngS = 0;

            Int32.TryParse( xTextBoxDMSLngD.Text, out dmsLngD );
            Int32.TryParse( xTextBoxDMSLngM.Text, out dmsLngM );
            Double.TryParse( xTextBoxDMSLngS.Text, out dmsLngS );

            DmsLocation dmsPointLatLng = new DmsLocation();
            dmsPointLatLng.Latitude.Type = PointType.Latitude;
            dmsPointLatLng.Latitude.Degrees = dmsLatD;
            dmsPointLatLng.Latitude.Minutes = dmsLatM;
            dmsPointLatLng.Latitude.Seconds = dmsLatS;

            dmsPointLatLng.Longitude.Type = PointType.Longitude;
            dmsPointLatLng.Longitude.Degrees = dmsLngD;
            dmsPointLatLng.Longitude.Minutes = dmsLngM;
            dmsPointLatLng.Longitude.Seconds = dmsLngS;
            DecimalLocation decLatLng = GMapDMSDDDConverter.Convert( dmsPointLatLng );
            // For example, if the converter yields 37.5 for latitude and index 1 is selected, the
            // stored latitude becomes -37.5.
            if (xComboBoxLatType.SelectedIndex == 1) decLatLng.Latitude = decLatLng.Latitude * -1;
            if (xComboBoxLngType.SelectedIndex == 1) decLatLng.Longitude = decLatLng.Longitude * -1;
            return decLatLng;
        }

        /// <summary>
        /// Fills the DMS boxes and hemisphere combos from a decimal point. Each value is cast to
        /// decimal before conversion.
        /// </summary>
        private void RefreshDMS( double lat, double lng )
        {
            DecimalLocation decLatLng = new DecimalLocation();
            decLatLng.Latitude = (decimal)lat;
            decLatLng.Longitude = (decimal)lng;
            DmsLocation dmsPointLatLng = GMapDMSDDDConverter.Convert( decLatLng );
            // The hemisphere text comes from the language table and is chosen by the sign of the
            // converted degrees. The degrees are then written as the converter returns them.
            if (dmsPointLatLng.Latitude.Degrees < 0) xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE");
            else xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_NORTH_LATITUDE");
            xTextBoxDMSLatD.Text = dmsPointLatLng.Latitude.Degrees.ToString();
            xTextBoxDMSLatM.Text = dmsPointLatLng.Latitude.Minutes.ToString();
            xTextBoxDMSLatS.Text = dmsPointLatLng.Latitude.Seconds.ToString();

            if (dmsPointLatLng.Longitude.Degrees < 0) xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE");
            else xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_EAST_LONGITUDE");
            xTextBoxDMSLngD.Text = dmsPointLatLng.Longitude.Degrees.ToString();
            xTextBoxDMSLngM.Text = dmsPointLatLng.Longitude.Minutes.ToString();
            xTextBoxDMSLngS.Text = dmsPointLatLng.Longitude.Seconds.ToString();
        }

        /// <summary>
        /// OK 버튼 클릭
        /// </summary>
        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {

            string zoomlevel = xComboBoxZoomLevel.Text;
            if (String.IsNullOrWhiteSpace( zoomlevel ))
            {
                MessageBox.Show( "ZoomLevel 값이 설정되지 않았습니다" );
                return;
            }
            // The zoom level must be a non-blank integer; no range is checked here.
            int intZoomLevel = 0;
            if (Int32.TryParse( zoomlevel, out intZoomLevel ) == false)
            {
                MessageBox.Show( "Zoom Level 값은 숫자여야 합니다" );
                return;
            }

            double latitude = 0;
            double longitude = 0;
            // In the DMS branch, bad or empty fields become 0 instead of being rejected. Only the
            // decimal branch shows parse errors.
            if (xRadioButtonPositionDMS.IsChecked == true) 
            {
                DecimalLocation decLatLng = ConvertDMSToDDD();

                latitude = (double)decLatLng.Latitude;
                longitude = (double)decLatLng.Longitude;
            }
            else 
            {
                // Latitude is checked before longitude, and the first one that is not a number
                // stops OK.
                if (Double.TryParse( xTextBoxDDDLat.Text, out latitude ) == false) 
                {
                    MessageBox.Show( "위도값이 숫자가 아닙니다" );
                    return;
                }

                if (Double.TryParse( xTextBoxDDDLng.Text, out longitude ) == false) 
                {
                    MessageBox.Show( "경도값이 숫자가 아닙니다" );
                    return;
                }
            }

            // A home is created only when none was passed in. Its centre and zoom are then
            // replaced by the values entered here.
            if (GMapHome == null) GMapHome = new GMapHome();
            GMapHome.CenterLatLng = new PointLatLng( latitude, longitude );
            GMapHome.ZoomLevel = intZoomLevel;
            
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Cancel 버튼 이벤트 
        /// </summary>
        private void xButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel and the close button both return false, so the caller ignores GMapHome.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Close 버튼 이벤트
        /// </summary>
        private void xButtonClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Shows strMsg in a one-button warning window centred on screen, and waits until the user
        /// closes it.
        /// </summary>
        private void ShowPopup( string strMsg )
        {
            OneBtnMessageView msg = new OneBtnMessageView();

            ViewModel.OneBtnMessageViewModel vm = new ViewModel.OneBtnMessageViewModel();

            vm.MessageType = IMAGE_TYPE.WARNING_ICON;
            vm.Message     = strMsg;

            msg.DataContext = vm;
            msg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            msg.ShowDialog();
        }
    }
}
