/*
 * Dialog that collects a notice's text, colour and font size. Any edit to the text, the size or
 * the colour picker calls RefreshText, which redraws a preview text block whenever the size field
 * parses as a number. On OK the three values are copied into properties that only this class can
 * set. An empty or non-numeric size instead shows a translated warning popup, focuses the size box
 * and keeps the dialog open. Cancel and Close return false and leave the properties as they were.
 */
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
   /// <summary>
   /// GMapNoticePropertyView.xaml에 대한 상호 작용 논리
   /// </summary>
   public partial class GMapNoticePropertyView : Window
   {
      /// <summary>
      /// Text, TextColor and TextSize are filled only in the OK handler, so the caller should read
      /// them only after ShowDialog returns true.
      /// </summary>
      public string Text { get; private set; }
      public System.Windows.Media.SolidColorBrush TextColor { get; private set; }
      public double TextSize { get; private set; }

      public GMapNoticePropertyView()
      {
        InitializeComponent();

        this.FontFamily = new System.Windows.Media.FontFamily(CommUtil.GetDefaultFont());

        this.Title = "Notice";
        
        // Only the size box's handler is attached in code; the other change handlers are bound
        // from the XAML.
        xTextBoxTextSize.TextChanged += xTextBoxTextSize_TextChanged;
      }

      private void Border_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
      {
         this.DragMove();
      }

      private void xButtonOK_Click( object sender, RoutedEventArgs e )
      {
         // Colour and text are stored before the size is checked, so after a failed OK these two
         // properties already hold the new values while the dialog stays open.
         this.TextColor = new System.Windows.Media.SolidColorBrush(xColorPicker.SelectedColor);
         this.Text = xTextBoxText.Text;

         if( string.IsNullOrEmpty(xTextBoxTextSize.Text) )
         {
            this.ShowPopup(TranslationManager.Instance.Translate("IDS_CMS_GIS_SIZE_CHECK").ToString());
            xTextBoxTextSize.Focus();
            return;
         }

         // Replaced below by the parsed value, which uses the current culture; for example "14.5"
         // gives 14.5, while "abc" shows the warning and returns.
         this.TextSize = 1;
         if(!string.IsNullOrEmpty(xTextBoxTextSize.Text) )
         {
            double dSize;
            if( !double.TryParse(xTextBoxTextSize.Text, out dSize) )
            {
               this.ShowPopup(TranslationManager.Instance.Translate("IDS_CMS_GIS_SIZE_CHECK").ToString());
               xTextBoxTextSize.Focus();
               return;
            }
            this.TextSize = dSize;
         }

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

      private void xTextBoxName_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
      {
         
      }

      private void xTextBoxTextSize_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
      {
         // The 12 is overwritten by TryParse; the preview refreshes only when the new size text
         // parses.
         double size = 12;
         if ( double.TryParse(xTextBoxTextSize.Text, out size) )
         {
            this.RefreshText();
         }
      }

      /// <summary>
      /// Returns without touching the preview while the size text does not parse, for example when
      /// it is empty or "1a". The preview then keeps its last valid size, and text or colour edits
      /// also do not show until the size is valid again.
      /// </summary>
      private void RefreshText()
      {
        double textSize;
        if (!double.TryParse(xTextBoxTextSize.Text, out textSize)) return;

        xTextBlockPreview.Foreground = new System.Windows.Media.SolidColorBrush(xColorPicker.SelectedColor);
        xTextBlockPreview.FontSize = textSize;
        xTextBlockPreview.Text = xTextBoxText.Text;
      }

      private void xTextBoxText_TextChanged( object sender, System.Windows.Controls.TextChangedEventArgs e )
      {
         this.RefreshText();
      }

      private void xColorPicker_SelectedColorChanged( object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e )
      {
         this.RefreshText();
      }

      /// <summary>
      /// Blocks until the user closes the warning, so the OK handler's focus call runs only after
      /// the popup is gone.
      /// </summary>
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
