/*
 * Dialog that receives a list of map objects from the caller and lets the user switch between two
 * coordinate-entry grids and enable the width and height text boxes through checkboxes. The
 * constructor wires the two radio buttons' Checked events in code, while the checkbox and button
 * handlers are bound by name from the XAML. OK ends the dialog with DialogResult true and the
 * Cancel and Close buttons end it with false, so the caller reads the outcome from ShowDialog.
 */
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.ViewModel;
using DllGoogleMapViewerMan.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
   /// <summary>
   /// GMapMultiSelectObjectPropertyView.xaml에 대한 상호 작용 논리
   /// </summary>
   public partial class GMapMultiSelectObjectPropertyView : Window
   {
      /// <summary>
      /// Holds the same list reference the constructor received, so the caller can read it back
      /// through the dialog after it closes.
      /// </summary>
      public List<GMapObject> GMapObjectList { get; set; }

      public GMapMultiSelectObjectPropertyView(List<GMapObject> gmapObjectList)
      {
        InitializeComponent();

        // Applied to the window, so child controls inherit this font unless they set their own.
        this.FontFamily = new System.Windows.Media.FontFamily(CommUtil.GetDefaultFont());

        GMapObjectList = gmapObjectList;

        // Attached after InitializeComponent because the named radio buttons only exist once the
        // XAML has loaded.
        xRadioButtonPositionDMS.Checked += xRadioButtonPositionDMS_Checked;
        xRadioButtonPositionDDD.Checked += xRadioButtonPositionDDD_Checked;
      }

      private void xRadioButtonPositionDMS_Checked( object sender, RoutedEventArgs e )
      {
         // Only one coordinate grid shows at a time; Collapsed also takes the hidden grid out of
         // layout so it uses no space.
         xGridPositionDMS.Visibility = Visibility.Visible;
         xGridPositionDDD.Visibility = Visibility.Collapsed;
      }

      private void xRadioButtonPositionDDD_Checked( object sender, RoutedEventArgs e )
      {
         xGridPositionDDD.Visibility = Visibility.Visible;
         xGridPositionDMS.Visibility = Visibility.Collapsed;
      }
      private void xCheckBoxEnableX_Checked( object sender, RoutedEventArgs e )
      {

      }

      private void xCheckBoxEnableX_Unchecked( object sender, RoutedEventArgs e )
      {

      }

      private void xCheckBoxEnableY_Checked( object sender, RoutedEventArgs e )
      {

      }

      private void xCheckBoxEnableY_Unchecked( object sender, RoutedEventArgs e )
      {

      }

      private void xCheckBoxEnableWidth_Checked( object sender, RoutedEventArgs e )
      {
         // The width box accepts input only while its checkbox is checked, and the Unchecked
         // handler below disables it again.
         xTextBoxWidth.IsEnabled = true;
      }

      private void xCheckBoxEnableWidth_Unchecked( object sender, RoutedEventArgs e )
      {
         xTextBoxWidth.IsEnabled = false;
      }

      private void xCheckBoxEnableHeight_Checked( object sender, RoutedEventArgs e )
      {
         xTextBoxHeight.IsEnabled = true;
      }

      private void xCheckBoxEnableHeight_Unchecked( object sender, RoutedEventArgs e )
      {
         xTextBoxHeight.IsEnabled = false;
      }

      private void Border_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
      {
         // DragMove needs the left mouse button to be down, which this handler guarantees, and it
         // lets the borderless window be moved by its border.
         this.DragMove();
      }

      private void xButtonOK_Click( object sender, RoutedEventArgs e )
      {
         // ShowDialog returns true to the caller, which tells it to act on the dialog's data.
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

      private void ShowPopup( string strMsg )
      {
         // Shows the message as a warning in its own modal window centred on the screen and
         // returns only after the user dismisses it.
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
