/*
 * Lets the user edit a favorite route's name, line color and line thickness. It works on a new
 * route or on the object returned by Clone of the given one, never on the given object itself. The
 * thickness slider and text box mirror each other through their change handlers. OK copies the
 * name, color and rounded slider value into GMapFavoriteRoute and ends the dialog with true.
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
using System.Collections.Generic;

using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapRoutePropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapRoutePropertyView : Window
    {
        /// <summary>
        /// Only OK writes the dialog's values into it; Cancel and close leave it as the constructor
        /// built it.
        /// </summary>
        public GMapFavoriteRoute GMapFavoriteRoute { get; private set; }
        public GMapRoutePropertyView(GMapFavoriteRoute gmapFavoriteRoute)
        {
            this.InitializeComponent();
            FontFamily = new System.Windows.Media.FontFamily(CommUtil.GetDefaultFont());
            // For a new route the slider, thickness text and color picker keep what
            // InitializeComponent gave them, so OK stores those values.
            if (gmapFavoriteRoute == null)
            {
                GMapFavoriteRoute = new GMapFavoriteRoute(Guid.NewGuid().ToString(), "Route", Brushes.Green.ToString(), GMapConstSet.RouteDefaultLineThicknessMiter , new List<PointLatLng>() , 0.7, null);
                xTextBoxName.Text = "Route";
            }
            else
            {
                this.GMapFavoriteRoute = (gmapFavoriteRoute.Clone() as GMapFavoriteRoute);

                this.xTextBoxName.Text = GMapFavoriteRoute.Name;
                this.xSliderLineThickness.Value = GMapFavoriteRoute.LineThicknessMiter;
                this.xTextBoxLineThickness.Text = GMapFavoriteRoute.LineThicknessMiter.ToString();
                this.xColorPicker.SelectedColor = (new BrushConverter().ConvertFromString(GMapFavoriteRoute.LineColor) as SolidColorBrush).Color;
            }
            // Attached after the initial text is set, so filling the box in the constructor does
            // not drive the slider.
            this.xTextBoxLineThickness.TextChanged += new TextChangedEventHandler(xTextBoxLineThickness_TextChanged);
        }

        /// <summary>
        /// Typed whole numbers move the slider, which clamps them to its own range. Non-integer
        /// text leaves the slider where it is.
        /// </summary>
        void xTextBoxLineThickness_TextChanged(object sender, TextChangedEventArgs e)
        {
            int t = 1;
            if (int.TryParse(this.xTextBoxLineThickness.Text, out t))
                this.xSliderLineThickness.Value = t;
        }

        #region UI

        void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // SolidColorBrush.ToString yields a hex color string that the BrushConverter in the
            // constructor can parse back.
            this.GMapFavoriteRoute.LineColor = new SolidColorBrush(xColorPicker.SelectedColor).ToString();
            this.GMapFavoriteRoute.Name = this.xTextBoxName.Text;
            // The slider, not the text box, is the source of the stored value. Math.Round uses
            // banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
            this.GMapFavoriteRoute.LineThicknessMiter = int.Parse(Math.Round(this.xSliderLineThickness.Value).ToString());

            this.DialogResult = true;
            this.Close();
        }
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

        private void xSliderLineThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // ValueChanged can fire while InitializeComponent is still setting up the slider,
            // before the text box field exists, so the null check is needed.
            if(this.xTextBoxLineThickness != null)
            {
                this.xTextBoxLineThickness.Text = int.Parse(Math.Round(this.xSliderLineThickness.Value).ToString()).ToString();
            }
                
        }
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
