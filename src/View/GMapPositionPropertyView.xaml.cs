/*
 * Lets the user edit an icon's width and height and a map position, entered either as decimal
 * degrees or as degrees, minutes and seconds with a hemisphere chosen in a combo box. The
 * constructor fills both position forms from the given center, using RefreshDMS for the DMS boxes.
 * The radio buttons only switch which grid is visible. On OK the sizes are validated and written
 * to GMapObject, the active form is turned into a latitude and longitude, and NewCenterLatLng is
 * set before the dialog ends with DialogResult true; the other exits end it with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.ViewModel;
using CommonLib;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Util;
namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapPositionPropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapPositionPropertyView : Window
    {
        public GMapUIObject GMapObject { get; set; }
        /// <summary>
        /// Assigned only on the successful OK path, so it is meaningful only when DialogResult is
        /// true.
        /// </summary>
        public PointLatLng NewCenterLatLng { get; set; }
        public GMapPositionPropertyView(GMapUIObject gmapUIObject, PointLatLng centerLatLng)
        {
            this.InitializeComponent();
            FontFamily = new System.Windows.Media.FontFamily(CommUtil.GetDefaultFont());
            // With a null object GMapObject stays unset and every text box, including the position
            // fields, keeps its initial content.
            if (gmapUIObject != null)
            {
                this.GMapObject = gmapUIObject;
                xTextBoxWidth.Text = gmapUIObject.ObjectWidth.ToString();
                xTextBoxHeight.Text = gmapUIObject.ObjectHeight.ToString();
                xTextBoxDDDLat.Text = centerLatLng.Lat.ToString();
                xTextBoxDDDLng.Text = centerLatLng.Lng.ToString();
                RefreshDMS(centerLatLng.Lat, centerLatLng.Lng);
            }
            // Handlers are attached after the fields are filled, so they only react to later user
            // choices.
            this.xRadioButtonPositionDMS.Checked += new RoutedEventHandler(xRadioButtonPositionDMS_Checked);
            this.xRadioButtonPositionDDD.Checked += new RoutedEventHandler(xRadioButtonPositionDDD_Checked);
        }

        #region UI

        void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        void xRadioButtonPositionDMS_Checked(object sender, RoutedEventArgs e)
        {
            this.xGridPositionDMS.Visibility = Visibility.Visible;
            this.xGridPositionDDD.Visibility = Visibility.Collapsed;
        }
        void xRadioButtonPositionDDD_Checked(object sender, RoutedEventArgs e)
        {
            this.xGridPositionDDD.Visibility = Visibility.Visible;
            this.xGridPositionDMS.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Unparseable boxes count as zero because TryParse outputs 0 on failure. The magnitudes
        /// are converted first, then the sign comes from comparing the combo text with the
        /// localized south and west labels. For example, if the converter gives 37.5 and south is
        /// selected, the result is -37.5.
        /// </summary>
        private DecimalLocation ConvertDMSToDDD()
        {
            int latD = 0;
            int latM = 0;
            double latS = 0;
            int.TryParse(this.xTextBoxDMSLatD.Text, out latD);
            int.TryParse(this.xTextBoxDMSLatM.Text, out latM);
            double.TryParse(this.xTextBoxDMSLatS.Text, out latS);

            int lngD = 0;
            int lngM = 0;
            double lngS = 0;
            int.TryParse(this.xTextBoxDMSLngD.Text, out lngD);
            int.TryParse(this.xTextBoxDMSLngM.Text, out lngM);
            double.TryParse(this.xTextBoxDMSLngS.Text, out lngS);

            DmsLocation dmsLocation = new DmsLocation { Latitude = { Type = PointType.LATITUDE, Degrees = latD, Minutes = latM, Seconds = latS } , Longitude = { Type = PointType.LONGITUDE, Degrees = lngD, Minutes = lngM, Seconds = lngS } };
            DecimalLocation decimalLocation = GMapDMSDDDConverter.Convert(dmsLocation);

            if (this.xComboBoxLatType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE"))
                decimalLocation.Latitude = decimalLocation.Latitude * -1;
            if (this.xComboBoxLngType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE"))
                decimalLocation.Longitude = decimalLocation.Longitude * -1;

            return decimalLocation;
        }
        /// <summary>
        /// Works the other way round from ConvertDMSToDDD for display. Negative converted degrees
        /// select south or west, otherwise north or east, before the degree, minute and second
        /// boxes are written.
        /// </summary>
        private void RefreshDMS(double lat, double lng)
        {
            DecimalLocation decimalLocation = new DecimalLocation();
            decimalLocation.Latitude = (decimal)lat;
            decimalLocation.Longitude = (decimal)lng;

            DmsLocation dmsLocation = GMapDMSDDDConverter.Convert(decimalLocation);

            // Latitude
            if (dmsLocation.Latitude.Degrees < 0)
                this.xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE");
            else
                this.xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_NORTH_LATITUDE");

            this.xTextBoxDMSLatD.Text = dmsLocation.Latitude.Degrees.ToString();
            this.xTextBoxDMSLatM.Text = dmsLocation.Latitude.Minutes.ToString();
            this.xTextBoxDMSLatS.Text = dmsLocation.Latitude.Seconds.ToString();

            // Longitude
            if (dmsLocation.Longitude.Degrees < 0)
                this.xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE");
            else
                this.xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_EAST_LONGITUDE");

            this.xTextBoxDMSLngD.Text = dmsLocation.Longitude.Degrees.ToString();
            this.xTextBoxDMSLngM.Text = dmsLocation.Longitude.Minutes.ToString();
            this.xTextBoxDMSLngS.Text = dmsLocation.Longitude.Seconds.ToString();
        }
        
        /// <summary>
        /// Sizes are checked and written to GMapObject before the position is read, so a decimal
        /// value that fails to parse afterwards leaves the dialog open with the new size already on
        /// GMapObject.
        /// </summary>
        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            double objectWidth = 0;
            double objecttHeight = 0;
            
            if(!double.TryParse(xTextBoxWidth.Text, out objectWidth) || !double.TryParse(xTextBoxHeight.Text, out objecttHeight))
            {
                ShowPopup("X, Y, Width, Height는 숫자여야 합니다.");
                return;
            }
            // Both dimensions must lie in 18 to 48 inclusive: 18 and 48 pass, while 17.9 or 48.5
            // show a warning and change nothing.
            if(objectWidth < 18 || objectWidth > 48 || objecttHeight < 18 || objecttHeight > 48)
            {
                ShowPopup("아이콘 사이즈 값의 범위는 18 ~ 48입니다. 다시 입력해주세요.");
                return;
            }
            GMapObject.ObjectWidth = objectWidth;
            GMapObject.ObjectHeight = objecttHeight;

            GMapObject.PinnedWidth = objectWidth;
            GMapObject.PinnedHeight = objecttHeight;

            double lat = 0;
            double lng = 0;

            // Only the visible input form is used; edits in the hidden form's boxes are ignored.
            if (this.xRadioButtonPositionDMS.IsChecked == true)
            {
                DecimalLocation decimalLocation = ConvertDMSToDDD();
                lat = (double)decimalLocation.Latitude;
                lng = (double)decimalLocation.Longitude;
            }
            else
            {
                if (!double.TryParse(this.xTextBoxDDDLat.Text, out lat))
                {
                    MessageBox.Show("위도값이 숫자가 아닙니다");
                    return;
                }
                if (!double.TryParse(this.xTextBoxDDDLng.Text, out lng))
                {
                    MessageBox.Show("경도값이 숫자가 아닙니다");
                    return;
                }
            }

            NewCenterLatLng = new PointLatLng(lat, lng);
            // Setting DialogResult already closes a window opened with ShowDialog and makes that
            // call return true.
            this.DialogResult = true;
            this.Close();
        }
        /// <summary>
        /// Cancel and the close button behave the same, ending the dialog with false and leaving
        /// GMapObject and NewCenterLatLng untouched.
        /// </summary>
        private void xButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        private void xButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// The popup is modal and centered on screen, so the return that follows it keeps this
        /// dialog open for correction only after the warning is dismissed.
        /// </summary>
        private void ShowPopup(string strMsg)
        {
            OneBtnMessageView view = new OneBtnMessageView();
            OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
            viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
            viewModel.Message = strMsg;
            view.DataContext = viewModel;
            view.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            view.ShowDialog();
        }

        #endregion UI
    }
}
