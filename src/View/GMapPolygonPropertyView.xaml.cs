/*
 * Dialog for creating or editing a line's name, colour and thickness. Given null it builds a new
 * object with a fresh GUID id and default values; otherwise it works on a clone, so the passed
 * object is unchanged and the caller takes the edited copy from GMapPolygon after OK. The
 * thickness slider and text box mirror each other through their change handlers. OK rejects a
 * blank name or a name already in use (ignoring case), then writes the colour, name and rounded
 * thickness into the object.
 */
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.ViewModel;
using DllGoogleMapViewerMan.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
   /// <summary>
   /// GMapPolygonPropertyView.xaml에 대한 상호 작용 논리
   /// </summary>
   public partial class GMapPolygonPropertyView : Window
   {
      public GMapPolygon GMapPolygon { get; private set; }
      /// <summary>
      /// Names to check against for duplicates; it is the caller's list, and this class only reads
      /// it.
      /// </summary>
      List<string> existPolygonNameList = new List<string>();
      /// <summary>
      /// True only when the constructor received null, so every existing name counts as a clash.
      /// </summary>
      bool isNewPolygon = false;

      public GMapPolygonPropertyView(GMapPolygon gmapPolygon, List<string> existPolygonNameList)
      {
        InitializeComponent();

        this.FontFamily = new System.Windows.Media.FontFamily(CommUtil.GetDefaultFont());

        this.existPolygonNameList = existPolygonNameList;

        if (gmapPolygon == null)
			   {
				   // New object defaults: name "Line", a black colour stored as a brush string,
				   // thickness 10 and an empty point list.
				   GMapPolygon = new GMapPolygon(System.Guid.NewGuid().ToString(), "Line", System.Windows.Media.Brushes.Black.ToString(), 10, new List<DllGoogleMapViewerMan.Common.PointLatLng>(), null, true);
				   xTextBoxName.Text = "Line";
				   isNewPolygon = true;
         }
         else
			   {
				   // Edits go to this clone, so cancelling leaves the caller's object untouched.
				   GMapPolygon = gmapPolygon.Clone() as GMapPolygon;

				   xTextBoxName.Text = GMapPolygon.Name;
				   // These controls are filled before the TextChanged handler is attached below,
				   // so loading them does not route back into the slider through that handler.
				   xSliderLineThickness.Value = GMapPolygon.LineThicknessMiter;
				   xTextBoxLineThickness.Text = GMapPolygon.LineThicknessMiter.ToString();

				   // LineColor is kept as a brush string such as "#FF000000" and is converted back
				   // to a Color for the picker.
				   xColorPicker.SelectedColor = (( new System.Windows.Media.BrushConverter() ).ConvertFromString(GMapPolygon.LineColor) as System.Windows.Media.SolidColorBrush).Color;
			   }
			   xTextBoxLineThickness.TextChanged += xTextBoxLineThickness_TextChanged;
		  }
		
		/// <summary>
		/// Only whole-number text moves the slider; "12" sets 12, while "12.5" or an empty box
		/// leaves the slider where it is.
		/// </summary>
		private void xTextBoxLineThickness_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
      {
         int thickness = 1;
         if ( int.TryParse(xTextBoxLineThickness.Text, out thickness) )
         {
            xSliderLineThickness.Value = thickness;
         }
      }

      private void Border_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
      {
         this.DragMove();
      }

      private void xButtonOK_Click( object sender, RoutedEventArgs e )
      {
         var name = xTextBoxName.Text;

         if (string.IsNullOrWhiteSpace(name))
			   {
				   MessageBox.Show("이름이 입력되지 않았습니다");
				   return;
			   }

			   // The current name is the one the dialog opened with, since Name is written only
			   // after the checks pass. When editing, the check is skipped if the typed name
			   // matches that name ignoring case, so "Road" can become "ROAD", but it cannot
			   // become an existing "River".
			   bool bExistName = false;
			   for (int i = 0; i < existPolygonNameList.Count; i++)
			   {
				   if (isNewPolygon || GMapPolygon.Name.ToUpper() != name.ToUpper())
				   {
					   if (name.ToUpper() == existPolygonNameList[i].ToUpper())
					   {
						   bExistName = true;
						   break;
					   }
				   }
			   }

			   if (bExistName)
			   {
				   MessageBox.Show("같은 이름의 Line이 이미 존재합니다");
				   return;
			   }

			   // All three values are written only after both checks pass, so a rejected OK
			   // changes nothing.
			   this.GMapPolygon.LineColor = new System.Windows.Media.SolidColorBrush(xColorPicker.SelectedColor).ToString();
			   this.GMapPolygon.Name = xTextBoxName.Text;
			   // Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
			   this.GMapPolygon.LineThicknessMiter = int.Parse(Math.Round(xSliderLineThickness.Value).ToString());

			   DialogResult = true;
			   this.Close();
      }

      private void xButtonCancel_Click( object sender, RoutedEventArgs e )
      {
         DialogResult = false;
         this.Close();
      }

      private void xButtonClose_Click( object sender, RoutedEventArgs e )
      {
         DialogResult = false;
         this.Close();
      }

      private void xSliderLineThickness_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
      {
         // ValueChanged can fire while the XAML is still loading, before the text box field is
         // assigned.
         if( xTextBoxLineThickness != null )
         {
            // Setting Text raises TextChanged, which writes the whole number back into the slider;
            // for example, a slider value of 7.6 shows "8", and the slider then moves to 8.
            xTextBoxLineThickness.Text = int.Parse(Math.Round(xSliderLineThickness.Value).ToString()).ToString();
         }
      }

      private void ShowPopup( string strMsg )
      {
         OneBtnMessageView view = new OneBtnMessageView();
         OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
         viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
         viewModel.Message = strMsg;
         view.DataContext = viewModel;
         view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
         view.ShowDialog();
      }
   }

}
