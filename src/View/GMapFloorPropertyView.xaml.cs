/*
 * Lets the user create or edit one floor layer of a map: its name, its background image file and
 * the rotation angle of that image. The constructor either builds a new layer or copies the one
 * passed in, and fills the text boxes from it. The OK handler checks the input in a fixed order,
 * copies an image from another folder into the map image folder, then writes the values to
 * GMapFloorLayer. The caller reads GMapFloorLayer after the dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.View;

using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Model.Layers;

using PanoramaLayoutMediator.Manager;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapFloorPropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapFloorPropertyView : Window
    {
        /// <summary>
        /// Either a newly built layer or the clone of the one passed in; this dialog never writes
        /// to the caller's object.
        /// </summary>
        public GMapFloorLayer GMapFloorLayer { get; private set; }

        /// <summary>
        /// Names of floors already in use; the OK handler compares against them case-insensitively.
        /// </summary>
        List<string> existFloorNameList = new List<string>();
        /// <summary>
        /// True when the constructor built the layer. The duplicate check then always runs, even if
        /// the typed name equals the new layer's default name.
        /// </summary>
        bool isNewFloor = false;

        /// <summary>
        /// Constructure
        /// </summary>
        public GMapFloorPropertyView(GMapFloorLayer gmapFloorLayer, List<String> existFloorNameList)
        {
            InitializeComponent();
            this.FontFamily = new System.Windows.Media.FontFamily(CommonLib.CommUtil.GetDefaultFont());

            this.existFloorNameList = existFloorNameList;

            // A null layer means a new floor, built from a fresh GUID string and default
            // arguments, with the rotate box showing 0.
            if (gmapFloorLayer == null)
            {
                GMapFloorLayer = new GMapFloorLayer( Guid.NewGuid().ToString(), "Floor", 
                    new PointLatLng(), new PointLatLng(), "",
                    String.Empty, 0, GMapObjectType.FloorLayer, String.Empty, true);
                double rotateAngle = 0;
                xTextBoxImageRotateAngle.Text = rotateAngle.ToString();
                isNewFloor = true;
            }
            else
            {
                GMapFloorLayer = gmapFloorLayer.Clone() as GMapFloorLayer;
                xTextBoxName.Text = GMapFloorLayer.Name;
                // Only the file name is stored on the layer, so the full path is rebuilt from the
                // image folder. It is cleared if the file no longer exists, so OK fails until an
                // image is chosen.
                xTextBoxImagePath.Text = GMapConstSet.GMapImagePath + GMapFloorLayer.BackImageFileNameExtOnly;
                if (File.Exists(xTextBoxImagePath.Text) == false) xTextBoxImagePath.Text = String.Empty;
                xTextBoxImageRotateAngle.Text = GMapFloorLayer.BackImageRotateAngle.ToString();
            }
        }

        /// <summary>
        /// UI가 비활성화 상태가 되게 함.
        /// </summary>
        void DisableUI()
        {
            xGridMainUI.IsEnabled = false;
            xButtonOK.IsEnabled = false;
        }

        /// <summary>
        /// 이벤트 
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void xButtonBrowse_Click(object sender, RoutedEventArgs e)
        {
            // Browsing starts in the image folder. The chosen path only goes into the text box;
            // any copy into the folder waits for OK.
            String initialPath = GMapConstSet.GMapImagePath;
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Title = "Set Floor Image";
            dlg.FileName = "*.jpg;*.png;*.bmp";
            dlg.Filter = "image Files (*.jpg;*.png;*.bmp)|*.jpg;*.png;*.bmp";
            dlg.InitialDirectory = initialPath;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (File.Exists(dlg.FileName) == false)
                {
                    MessageBox.Show("파일이 존재하지 않습니다");
                }
                else xTextBoxImagePath.Text = dlg.FileName;
            }
        }


        /// <summary>
        /// OK 버튼 클릭
        /// </summary>
        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            string floorName = xTextBoxName.Text;
            string backImageFilePath = xTextBoxImagePath.Text;
            string backImageRotateAngle = xTextBoxImageRotateAngle.Text;

            // Checks run in this order: name, duplicate, angle, image file. The first failure
            // shows a message and returns, leaving the dialog open and the layer unchanged.
            if (String.IsNullOrWhiteSpace(floorName))
            {
                MessageBox.Show("이름이 입력되지 않았습니다");
                return;
            }

            // 이름 중복 체크
            bool isDuplicate = false;
            // When editing, the check is skipped if the typed name equals the layer's current
            // name, ignoring case. For example, layer "B1" renamed to "b1" passes, while "B2"
            // fails if the list holds "b2".
            for (int i = 0; i < existFloorNameList.Count; i++)
            {
                if (isNewFloor || GMapFloorLayer.Name.ToUpper() != floorName.ToUpper())
                {
                    if (floorName.ToUpper() == existFloorNameList[i].ToUpper())
                    {
                        isDuplicate = true;
                        break;
                    }
                }

            }
            if (isDuplicate)
            {
                MessageBox.Show("같은 이름의 층이 이미 존재합니다");
                return;
            }

            double imageRotateAngle;
            if (Double.TryParse(backImageRotateAngle, out imageRotateAngle) == false)
            {
                MessageBox.Show("Image Rotate 값은 숫자여야 합니다");
                return;
            }

            // 이미지 파일이 존재하는지 체크
            if (File.Exists(backImageFilePath) == false)
            {
                MessageBox.Show("이미지 파일이 존재하지 않습니다");
                return;
            }

            // 이미지 파일이 지정된 폴더에 존재하는지 체크
            string dir = Path.GetDirectoryName(backImageFilePath);
            string fileExt = Path.GetExtension(backImageFilePath);
            string fileNoExt = Path.GetFileNameWithoutExtension(backImageFilePath);
            string fileNameOnly = Path.GetFileName(backImageFilePath);

            // A trailing backslash is added before the compare, to match how GMapImagePath is
            // joined directly to a file name in the constructor. A file already in that folder is
            // used in place.
            if ((dir + '\\').ToUpper() != GMapConstSet.GMapImagePath.ToUpper())
            {
                // A file from elsewhere is copied under a unique name in the image folder, and
                // that new name is what the layer stores.
                string targetPath = GMapConstSet.GetUniqueImageFilePath(fileNoExt, fileExt);

                File.Copy(backImageFilePath, targetPath);

                fileNameOnly = Path.GetFileName(targetPath);
            }

            // Fields are written only after every check has passed. DialogResult true then tells
            // the caller to read GMapFloorLayer.
            GMapFloorLayer.Name = floorName;
            GMapFloorLayer.BackImageFileNameExtOnly = fileNameOnly;
            GMapFloorLayer.BackImageRotateAngle = imageRotateAngle;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Cancel 버튼 이벤트 
        /// </summary>
        private void xButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel and the close button both return false, so the caller ignores GMapFloorLayer.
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
