/*
 * Edits one map icon in a modal window: name, label text, color, size and position, image file,
 * icon size and location. The constructor works on a clone of the given icon, or on a new default
 * icon when none is passed. It fills the controls from that copy and draws the preview. Only then
 * does it attach change handlers, so that filling the fields does not fire them. While the window
 * is open, handlers keep the preview label and image size in step with the inputs. The OK handler
 * checks the inputs in order, writes them into the copy and closes with DialogResult true. The
 * caller then reads GMapIcon and FilePath.
 */
using ConfigurationManager.Infrastructure;
using CommonLib;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.View;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapIconPropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapIconPropertyView : Window
    {
        /// <summary>
        /// Full path of the chosen image file. It is set only when OK passes every check, so it is
        /// null after Cancel or Close.
        /// </summary>
        public string FilePath { get; private set; }
        /// <summary>
        /// The copy being edited, never the object passed to the constructor, so a cancelled edit
        /// leaves the caller's icon untouched.
        /// </summary>
        public GMapIcon GMapIcon { get; private set; }

        /// <summary>
        /// Icon 너비 or 높이 수정 전에 기존 저장해놓은 Icon 값
        /// </summary>
        private Size savedIconSize;

        /// <summary>
        ///원본 이미지 Icon size
        /// </summary>
        private Size iconOriginSize;

        /// <summary>
        /// 중복검사용 기존 Icon 이름 리스트
        /// </summary>
        private List<string> existIconNameList = new List<string>();

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="gmapIcon"></param>
        /// <param name="existIconNameList"></param>
        public GMapIconPropertyView(GMapIcon gmapIcon, List<string> existIconNameList)
        {
            // Must run first: every named control used below is created here.
            InitializeComponent();

            this.FontFamily = new FontFamily(CommUtil.GetDefaultFont());


            // The reference is kept as given, not copied, and only read later by the
            // duplicate-name check in the OK handler.
            this.existIconNameList = existIconNameList;
            double objectX, objectY, width, height;
            if (gmapIcon == null)
            {
                // A null icon means a new one: it gets a fresh GUID string and the default name
                // "Icon", and the name box is filled to match. The other controls keep their XAML
                // defaults.
                GMapIcon = new GMapIcon(Guid.NewGuid().ToString(), "Icon", new PointLatLng(), string.Empty, 12, Brushes.Black.ToString(), true, GMapTextPosition.Bottom, string.Empty, "", true, true, true, 36, 36, 20, 30, 36, 36, "");
                xTextBoxName.Text = "Icon";

            }
            else
            {
                //초기값 넣어준다
                GMapIcon = gmapIcon.Clone() as GMapIcon;
                // An icon is never null from here on, but the clone is taken with "as", so a Clone
                // result of another type would leave GMapIcon null.
                xTextBoxName.Text = this.GMapIcon.Name;
                xTextBoxTextSize.Text = this.GMapIcon.TextSize.ToString();
                // The checkbox means "hide", so it is the inverse of IsVisibleText.
                if (this.GMapIcon.IsVisibleText) xCheckBoxHideText.IsChecked = false;
                else xCheckBoxHideText.IsChecked = true;
                // Each known TextAlign value is shown by its enum name in the combo box text, and
                // any other value falls back to Bottom, the same fallback that the OK handler and
                // RefreshText use.
                if (this.GMapIcon.TextAlign == GMapTextPosition.Left) xComboBoxTextPosition.Text = GMapTextPosition.Left.ToString();
                else if (this.GMapIcon.TextAlign == GMapTextPosition.Top) xComboBoxTextPosition.Text = GMapTextPosition.Top.ToString();
                else if (this.GMapIcon.TextAlign == GMapTextPosition.Right) xComboBoxTextPosition.Text = GMapTextPosition.Right.ToString();
                else if (this.GMapIcon.TextAlign == GMapTextPosition.Bottom) xComboBoxTextPosition.Text = GMapTextPosition.Bottom.ToString();
                else if (this.GMapIcon.TextAlign == GMapTextPosition.Center) xComboBoxTextPosition.Text = GMapTextPosition.Center.ToString();
                else xComboBoxTextPosition.Text = GMapTextPosition.Bottom.ToString();
                // TextColor is stored as a brush string, and BrushConverter turns it back into a
                // color for the picker.
                xColorPicker.SelectedColor = (new BrushConverter().ConvertFromString(this.GMapIcon.TextColor) as SolidColorBrush).Color;

                // The icon stores only a file name. The full path is rebuilt under
                // GMapConstSet.GMapImagePath, and the box is left empty when the file is not
                // there.
                if (System.IO.File.Exists(GMapConstSet.GMapImagePath + this.GMapIcon.FileNameExtOnly)) xTextBoxFilePath.Text = GMapConstSet.GMapImagePath + this.GMapIcon.FileNameExtOnly;
                else xTextBoxFilePath.Text = string.Empty;
                // The original image size is read here so that the "origin size" checkbox has a
                // value, even if the box holds an empty path.
                iconOriginSize = GMapImageUtil.GetImageSize(this.xTextBoxFilePath.Text);

                objectX = 0;
                objectY = 0;
                width = 0;
                height = 0;

                // Each value goes through ToString and TryParse, so anything that fails to parse
                // leaves the zero set just above. The width and height are used below, while
                // objectX and objectY are not read again.
                double.TryParse(this.GMapIcon.ObjectX.ToString(), out objectX);
                double.TryParse(this.GMapIcon.ObjectY.ToString(), out objectY);
                double.TryParse(this.GMapIcon.ObjectWidth.ToString(), out width);
                double.TryParse(this.GMapIcon.ObjectHeight.ToString(), out height);

                xTextBoxDDDLat.Text = this.GMapIcon.CenterLatLng.Lat.ToString();
                xTextBoxDDDLng.Text = this.GMapIcon.CenterLatLng.Lng.ToString();
                // Fills both position views from the same stored point, so the DMS and decimal
                // views agree when the window opens.
                RefreshDMS(this.GMapIcon.CenterLatLng.Lat, this.GMapIcon.CenterLatLng.Lng);
                xTextBoxIconWidth.Text = width.ToString();
                xTextBoxIconHeight.Text = height.ToString();

                if (System.IO.File.Exists(xTextBoxFilePath.Text))
                {
                    // Loads the preview only for an existing file, because CreateBitmapFromUri
                    // would throw on a missing one.
                    xImagePreview.Source = CreateBitmapFromUri(new Uri(xTextBoxFilePath.Text));
                }

                // A locked icon can be viewed but not changed: the main grid and OK are disabled,
                // while Cancel and Close still work.
                if (GMapIcon.IsLocked)
                {
                    DisableUI();
                }
            }

            //Icon Size
            RefreshPreviewIconSize();
            //Text
            RefreshText();


            #region Event Handler
            // The handlers are attached only after the fields above are filled and both refreshes
            // have run. Filling the boxes therefore does not fire these handlers in the middle of
            // setup.
            xTextBoxName.TextChanged += new TextChangedEventHandler(xTextBoxName_TextChanged);
            xTextBoxTextSize.TextChanged += new TextChangedEventHandler(xTextBoxTextSize_TextChanged);

            xCheckBoxOriginSize.Checked += new System.Windows.RoutedEventHandler(xCheckBoxOriginSize_Checked);
            xCheckBoxOriginSize.Unchecked += new System.Windows.RoutedEventHandler(xCheckBoxOriginSize_Unchecked);
            xTextBoxIconWidth.TextChanged += new System.Windows.Controls.TextChangedEventHandler(xTextBoxIconWidth_TextChanged);
            xTextBoxIconHeight.TextChanged += new System.Windows.Controls.TextChangedEventHandler(xTextBoxIconHeight_TextChanged);


            xRadioButtonPositionDMS.Checked += new RoutedEventHandler(xRadioButtonPositionDMS_Checked);
            xRadioButtonPositionDDD.Checked += new RoutedEventHandler(xRadioButtonPositionDDD_Checked);
            xComboBoxTextPosition.SelectionChanged += new SelectionChangedEventHandler(xComboBoxTextPosition_SelectionChanged);
            #endregion
        }

        /// <summary>
        /// Redraws the label preview so that only the label at the newly chosen position is
        /// visible.
        /// </summary>
        private void xComboBoxTextPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshText();
        }

        /// <summary>
        /// Shows the degrees/minutes/seconds inputs. Hidden, unlike Collapsed, keeps the other
        /// grid's space in the layout. The OK handler reads whichever view's radio button is
        /// checked.
        /// </summary>
        private void xRadioButtonPositionDMS_Checked(object sender, RoutedEventArgs e)
        {
            xGridPositionDMS.Visibility = System.Windows.Visibility.Visible;
            xGridPositionDDD.Visibility = System.Windows.Visibility.Hidden;
        }

        private void xRadioButtonPositionDDD_Checked(object sender, RoutedEventArgs e)
        {
            xGridPositionDDD.Visibility = System.Windows.Visibility.Visible;
            xGridPositionDMS.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Builds a signed decimal position from the six DMS boxes. Any box that fails to parse
        /// counts as 0, so empty boxes give 0°0'0". The converter's result is always treated as
        /// positive, and the sign comes from the hemisphere combo boxes.
        /// </summary>
        private DecimalLocation ConvertDMSToDDD()
        {
            int latD = 0;
            int latM = 0;
            double latS = 0;
            int.TryParse(xTextBoxDMSLatD.Text, out latD);
            int.TryParse(xTextBoxDMSLatM.Text, out latM);
            double.TryParse(xTextBoxDMSLatS.Text, out latS);

            int lngD = 0;
            int lngM = 0;
            double lngS = 0;
            int.TryParse(xTextBoxDMSLngD.Text, out lngD);
            int.TryParse(xTextBoxDMSLngM.Text, out lngM);
            double.TryParse(xTextBoxDMSLngS.Text, out lngS);

            DecimalLocation dddLocation = GMapDMSDDDConverter.Convert(new DmsLocation()
            {
                Latitude = { Type = PointType.Lat, Degrees = latD, Minutes = latM, Seconds = latS },
                Longitude = { Type = PointType.Lng, Degrees = lngD, Minutes = lngM, Seconds = lngS }
            });

            // The hemisphere is found by comparing the combo text with the localized label, so the
            // combo items must use the same language strings. For example, if the converter
            // returns 37.5 and the south label is selected, the latitude becomes -37.5.
            if (this.xComboBoxLatType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE"))
            {
                dddLocation.Latitude = dddLocation.Latitude * -1;
            }

            // Same rule for longitude: the west label negates the value.
            if (this.xComboBoxLngType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE"))
            {
                dddLocation.Longitude = dddLocation.Longitude * -1;
            }

            return dddLocation;
        }

        /// <summary>
        /// Fills the DMS inputs and hemisphere combos from a decimal position. The doubles are cast
        /// to decimal because the converter works on DecimalLocation.
        /// </summary>
        private void RefreshDMS(double lat, double lng)
        {
            DecimalLocation decLocation = new DecimalLocation();
            decLocation.Latitude = (decimal)lat;
            decLocation.Longitude = (decimal)lng;

            DmsLocation dmsLocation = GMapDMSDDDConverter.Convert(decLocation);

            //Lat
            if (dmsLocation.Latitude.Degrees < 0) xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE"); else xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_NORTH_LATITUDE");
            xTextBoxDMSLatD.Text = dmsLocation.Latitude.Degrees.ToString();
            xTextBoxDMSLatM.Text = dmsLocation.Latitude.Minutes.ToString();
            xTextBoxDMSLatS.Text = dmsLocation.Latitude.Seconds.ToString();

            //Lng
            if (dmsLocation.Longitude.Degrees < 0) xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE"); else xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_EAST_LONGITUDE");
            xTextBoxDMSLngD.Text = dmsLocation.Longitude.Degrees.ToString();
            xTextBoxDMSLngM.Text = dmsLocation.Longitude.Minutes.ToString();
            xTextBoxDMSLngS.Text = dmsLocation.Longitude.Seconds.ToString();
        }

        /// <summary>
        /// Disables the whole editing grid plus OK, leaving the window movable and closable.
        /// </summary>
        private void DisableUI()
        {
            xGridMainUI.IsEnabled = false;
            xButtonOK.IsEnabled = false;
        }

        /// <summary>
        /// Each keystroke in a size box resizes the preview at once. The OK size check reads the
        /// preview's size, so this refresh is what the check depends on.
        /// </summary>
        private void xTextBoxIconWidth_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.RefreshPreviewIconSize();
        }

        private void xTextBoxIconHeight_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.RefreshPreviewIconSize();
        }

        /// <summary>
        /// Switches the size boxes to the image's own pixel size. The size is read again from the
        /// current path, because the file may have changed since the window opened.
        /// </summary>
        private void xCheckBoxOriginSize_Checked(object sender, System.Windows.RoutedEventArgs e)
        {

            iconOriginSize = GMapImageUtil.GetImageSize(xTextBoxFilePath.Text);

            double w = 0, h = 0;

            // If either box is not a number, nothing is saved or changed, and a later uncheck
            // restores whatever savedIconSize held before, which is 0 x 0 if it was never set.
            if (double.TryParse(xTextBoxIconWidth.Text, out w) == false)
                return;

            if (double.TryParse(xTextBoxIconHeight.Text, out h) == false)
                return;

            //원복을 위해 저장
            savedIconSize = new Size(w, h);
            // Setting these boxes fires their TextChanged handlers, so the preview takes the
            // original size right away.
            xTextBoxIconWidth.Text = iconOriginSize.Width.ToString();
            xTextBoxIconHeight.Text = iconOriginSize.Height.ToString();
        }

        /// <summary>
        /// Puts back the size saved by the last successful check. The two writes resize the preview
        /// through the TextChanged handlers.
        /// </summary>
        private void xCheckBoxOriginSize_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            //저장된 이미지 사이즈대로 변경
            xTextBoxIconWidth.Text = savedIconSize.Width.ToString();
            xTextBoxIconHeight.Text = savedIconSize.Height.ToString();
        }

        /// <summary>
        /// OnLoad reads the whole image during EndInit, so the bitmap no longer needs the file once
        /// it is loaded. It is static and uses no window state.
        /// </summary>
        public static ImageSource CreateBitmapFromUri(Uri source)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = source;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// 윈도우 이동 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged by its border. DragMove must be called while
            // the left button is down, which this handler ensures.
            this.DragMove();
        }

        /// <summary>
        /// Checks the inputs in a fixed order and stops at the first failure with a popup, leaving
        /// the window open. Only when every check passes does it set DialogResult true and close.
        /// </summary>
        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            //Icon 이름 중복 검사
            string name = xTextBoxName.Text;

            // An empty or whitespace-only name is rejected before the other checks.
            if (string.IsNullOrWhiteSpace(name))
            {
                this.ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_CONFIRM_NAME"));
                return;
            }

            // The size range is checked on the preview control, not on the text boxes.
            // RefreshPreviewIconSize has already copied the typed values there. For example, a
            // width of 50 fails and 48 passes.
            if (this.xImagePreview.Width < 18 || this.xImagePreview.Width > 48 || this.xImagePreview.Height < 18 || this.xImagePreview.Height > 48)
            {
                this.ShowPopup("아이콘 사이즈 값의 범위는 18 ~ 48입니다. 다시 입력해주세요.");
                return;
                
            }

            // The duplicate check is case-insensitive and is skipped when the new name equals the
            // icon's current name. Renaming "Pump" to "PUMP" passes even if the list holds "Pump",
            // while renaming it to "valve" fails if the list holds "Valve". An empty list never
            // reports a duplicate.
            bool existSameName = false;
            for (int i = 0; i < existIconNameList.Count; i++)
            {
                if (this.GMapIcon.Name.ToUpper() != name.ToUpper())
                {
                    if (name.ToUpper() == existIconNameList[i].ToUpper())
                    {
                        existSameName = true;
                        break;
                    }
                }
            }

            if (existSameName == true)
            {
                this.ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_EXIST_SAME_NAME"));
                return;
            }

            this.GMapIcon.Name = xTextBoxName.Text;

            // The color is saved as the brush's string form, which the constructor parses back
            // with BrushConverter.
            this.GMapIcon.TextColor = new SolidColorBrush(xColorPicker.SelectedColor).ToString();
            // The label text is always the icon name.
            this.GMapIcon.Text = xTextBoxName.Text;


            // IsChecked is a nullable bool, and the cast assumes the checkbox has no third state.
            this.GMapIcon.IsVisibleText = !(bool)xCheckBoxHideText.IsChecked;
            // The combo text is matched to the enum names ignoring case, and anything else falls
            // back to Bottom.
            if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Left.ToString().ToUpper()) this.GMapIcon.TextAlign = GMapTextPosition.Left;
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Top.ToString().ToUpper()) this.GMapIcon.TextAlign = GMapTextPosition.Top;
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Right.ToString().ToUpper()) this.GMapIcon.TextAlign = GMapTextPosition.Right;
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Bottom.ToString().ToUpper()) this.GMapIcon.TextAlign = GMapTextPosition.Bottom;
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Center.ToString().ToUpper()) this.GMapIcon.TextAlign = GMapTextPosition.Center;
            else this.GMapIcon.TextAlign = GMapTextPosition.Bottom;

            // An empty size box stops here with a focus hint, before the range check.
            if (string.IsNullOrEmpty(xTextBoxTextSize.Text))
            {
                this.ShowPopup(TranslationManager.Instance.Translate("IDS_CMS_GIS_SIZE_CHECK").ToString());
                xTextBoxTextSize.Focus();
                return;

            }

            // 12 is written first, then replaced only by a value that passes the 10 to 20 check
            // below.
            this.GMapIcon.TextSize = 12;
            if (string.IsNullOrEmpty(xTextBoxTextSize.Text) == false)
            {
                double size = 10;
                // Text that fails to parse sets size to 0, which fails the range check. So "abc"
                // and "25" are both rejected, while "10" and "20" pass.
                double.TryParse(xTextBoxTextSize.Text, out size);
                if (size < 10 || size > 20)
                {
                    this.ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_GMAP_TEXT_SIZE"));
                    return;
                }

                // Parse here is reached only after TryParse has succeeded on the same text, since
                // any failure left size at 0 and returned above.
                this.GMapIcon.TextSize = double.Parse(xTextBoxTextSize.Text);
            }



            // An image is required even though the preview may already be empty.
            if (string.IsNullOrWhiteSpace(xTextBoxFilePath.Text))
            {
                this.ShowPopup("이미지 파일을 선택해 주십시요.");
                return;
            }

            // Checks the file again, since it may have been moved or deleted after it was picked.
            if (System.IO.File.Exists(xTextBoxFilePath.Text) == false)
            {
                this.ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_MSG_FILE_WRONG"));
                return;
            }

            //Icon Size
            double width = 0;
            double height = 0;

            // Both boxes must parse. Note that || stops early, so height is not parsed when width
            // fails.
            if (double.TryParse(xTextBoxIconWidth.Text, out width) == false || double.TryParse(xTextBoxIconHeight.Text, out height) == false)
            {
                this.ShowPopup("Width,Height는 숫자여야 합니다");
                return;
            }

            // Negative sizes are rejected and zero passes this check, though the preview range
            // check above already requires 18 to 48.
            if (width < 0 || height < 0)
            {
                this.ShowPopup("넓이,높이는 0보다 커야 합니다");
                return;
            }

            // The same width and height go to both the object size and the pinned size.
            this.GMapIcon.ObjectWidth = width;
            this.GMapIcon.ObjectHeight = height;
            this.GMapIcon.PinnedWidth = width;
            this.GMapIcon.PinnedHeight = height;

            this.FilePath = xTextBoxFilePath.Text;
            // Only the file name is stored on the icon, because the constructor rebuilds the path
            // from GMapConstSet.GMapImagePath. FilePath gives the caller the full chosen path.
            this.GMapIcon.FileNameExtOnly = Path.GetFileName(FilePath);

            //Icon Position
            double lat = 0;
            double lng = 0;

            // The position is taken from whichever view is selected, and the other view's boxes
            // are ignored.
            if ((bool)xRadioButtonPositionDMS.IsChecked)
            {
                // Unparseable DMS boxes count as 0 inside ConvertDMSToDDD, so this branch never
                // stops the save.
                DecimalLocation dddLocation = this.ConvertDMSToDDD();
                lat = (double)dddLocation.Latitude;
                lng = (double)dddLocation.Longitude;
            }
            else
            {
                // The decimal view stops on bad input, and it reports through a plain MessageBox,
                // not ShowPopup.
                if (double.TryParse(xTextBoxDDDLat.Text, out lat) == false)
                {
                    System.Windows.MessageBox.Show("위도값이 숫자가 아닙니다");

                    return;
                }

                if (double.TryParse(xTextBoxDDDLng.Text, out lng) == false)
                {
                    System.Windows.MessageBox.Show("경도값이 숫자가 아닙니다");

                    return;
                }
            }

            // The position is written last, after every check has passed.
            this.GMapIcon.CenterLatLng = new PointLatLng(lat, lng);

            // Setting DialogResult on a window opened with ShowDialog returns true to the caller,
            // and the Close call that follows has no further effect on that result.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Cancel and the title-bar Close button behave the same: they return false, and GMapIcon
        /// and FilePath stay as they were.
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
        /// Opens a file picker in the icon image folder, limited to jpg, png and bmp. On OK it
        /// shows the path and loads the preview. The preview size boxes are not changed.
        /// </summary>
        private void xButtonShowFileDialogue_Click(object sender, RoutedEventArgs e)
        {
            string initDir = GMapConstSet.GMapImagePath;
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Title = (String)ConfigurationManager.Infrastructure.Localization.TranslationManager.Instance.Translate("IDS_CMS_RESTORE");
            // FileName is preset to the wildcard pattern, so the name field of the dialog shows
            // the accepted extensions.
            dlg.FileName = "*.jpg;*.png;*.bmp";
            dlg.Filter = "image Files (*.jpg;*.png;*.bmp)|*.jpg;*.png;*.bmp"; // Filter files by extension
            dlg.InitialDirectory = initDir;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // CheckFileExists is already set, and this second check also guards the load
                // below.
                if (System.IO.File.Exists(dlg.FileName) == false)
                {
                    this.ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_MSG_FILE_WRONG"));
                    return;
                }

                xTextBoxFilePath.Text = dlg.FileName;
                xImagePreview.Source = CreateBitmapFromUri(new Uri(dlg.FileName));
            }
        }

        /// <summary>
        /// The preview label shows the name, so any change to the name redraws it.
        /// </summary>
        private void xTextBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshText();
        }

        #region Text
        /// <summary>
        /// Redraws only when the size parses, so the preview keeps its last good font size while
        /// the box holds partial input.
        /// </summary>
        private void xTextBoxTextSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            double size = 12;
            if (double.TryParse(xTextBoxTextSize.Text, out size))
            {
                RefreshText();
            }
        }

        /// <summary>
        /// Copies the color, font size and name into all five preview labels, then shows at most
        /// one label. All are hidden when "hide text" is checked, and none are changed when no
        /// position is selected. It may run before the controls are created, so it returns early
        /// while the size box is still null.
        /// </summary>
        private void RefreshText()
        {
            if (xTextBoxTextSize == null) return;
            double size = 12;
            // A size that does not parse leaves the preview as it was, with no popup. The range
            // check happens only in the OK handler.
            if (double.TryParse(xTextBoxTextSize.Text, out size) == false)
                return;

            xTextBlockPreviewTop.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewTop.FontSize = size;
            xTextBlockPreviewTop.Text = xTextBoxName.Text;

            xTextBlockPreviewBottom.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewBottom.FontSize = size;
            xTextBlockPreviewBottom.Text = xTextBoxName.Text;


            xTextBlockPreviewLeft.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewLeft.FontSize = size;
            xTextBlockPreviewLeft.Text = xTextBoxName.Text;

            xTextBlockPreviewRight.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewRight.FontSize = size;
            xTextBlockPreviewRight.Text = xTextBoxName.Text;


            xTextBlockPreviewCenter.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewCenter.FontSize = size;
            xTextBlockPreviewCenter.Text = xTextBoxName.Text;

            // IsChecked is cast from a nullable bool, so the checkbox must be two-state.
            if ((bool)xCheckBoxHideText.IsChecked)
            {
                xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Hidden;
                xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Hidden;
                xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Hidden;
                xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Hidden;
                xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // The position is read from the selected item's content, not from the combo text.
                if (xComboBoxTextPosition.SelectedItem == null) return;
                // The selected item is assumed to be a ComboBoxItem whose content's string form is
                // an enum name.
                string position = ((System.Windows.Controls.ComboBoxItem)xComboBoxTextPosition.SelectedItem).Content.ToString();

                // Exactly one label becomes visible. Content that matches no enum name shows
                // Bottom, the same fallback used when saving.
                if (position.ToUpper() == GMapTextPosition.Left.ToString().ToUpper())
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Hidden;
                }
                else if (position.ToUpper() == GMapTextPosition.Top.ToString().ToUpper())
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Hidden;
                }
                else if (position.ToUpper() == GMapTextPosition.Right.ToString().ToUpper())
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Hidden;
                }
                else if (position.ToUpper() == GMapTextPosition.Bottom.ToString().ToUpper())
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Hidden;
                }
                else if (position.ToUpper() == GMapTextPosition.Center.ToString().ToUpper())
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Hidden;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Hidden;
                }
            }

        }
        #endregion
        #region Icon Size
        /// <summary>
        /// Copies the typed size to the preview image. A failed parse sets the out value to 0, not
        /// -1, so "abc" makes the preview 0 wide. Only negative numbers such as "-5" leave the
        /// preview size unchanged.
        /// </summary>
        private void RefreshPreviewIconSize()
        {
            double width = -1;
            double height = -1;

            double.TryParse(xTextBoxIconWidth.Text, out width);
            double.TryParse(xTextBoxIconHeight.Text, out height);

            if (width >= 0) this.xImagePreview.Width = width;
            if (height >= 0) this.xImagePreview.Height = height;
        }

        /// <summary>
        /// 텍스트 selectedText 변경 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void xTextBoxText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Redraws the label preview after a text change.
            RefreshText();
        }

        /// <summary>
        /// 텍스트 selectedText 변경 함수
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void xColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            // Redraws the label preview in the new color.
            RefreshText();
        }

        private void xCheckBoxVisible_Click(object sender, RoutedEventArgs e)
        {

            // Redraws the label preview after the visibility checkbox is clicked.
            RefreshText();
        }

        private void xCheckBoxBottomText_Click(object sender, RoutedEventArgs e)
        {

            // Redraws the label preview after the bottom-text checkbox is clicked.
            RefreshText();
        }


        #endregion

        /// <summary>
        /// 팝업 Text String을 매개변수로 받아 팝업을 보여준다.
        /// </summary>
        private void ShowPopup(string strMsg)
        {
            // Shows a one-button warning and blocks until it is closed. The caller returns right
            // after, so each failed check shows exactly one popup.
            OneBtnMessageView window = new OneBtnMessageView();
            OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
            vm.MessageType = IMAGE_TYPE.WARNING_ICON;
            vm.Message = strMsg;

            window.DataContext = vm;
            // The popup is centered on the screen, not on this window, because no Owner is set.
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            window.ShowDialog();
        }
    }
}
