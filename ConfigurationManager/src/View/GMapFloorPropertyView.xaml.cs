/*
 * A modal dialog that edits a floor layer's name, background image and image rotation angle. The
 * constructor works on a clone of the passed layer, or on a new layer when given null, and fills
 * the text boxes from it. OK checks the inputs in order and copies an image from outside the image
 * folder into it. It then writes the values to GMapFloorLayer and closes with DialogResult true,
 * and the caller reads GMapFloorLayer afterwards. Cancel and Close return false without writing to
 * it.
 */
using CommonLib;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Model.Layers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GmapFloorPropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapFloorPropertyView : Window
    {
        /// <summary>
        /// Replaced only in the constructor. OK changes its fields, so the caller should read it
        /// only after ShowDialog returns true.
        /// </summary>
        public GMapFloorLayer GMapFloorLayer { get; private set; }

        /// <summary>
        /// Names of the floors that already exist, compared ignoring case in xButtonOK_Click. The
        /// constructor replaces this empty list with the caller's list.
        /// </summary>
        List<string> existFloorNameList = new List<string>();

        public GMapFloorPropertyView(GMapFloorLayer gmapFloorLayer, List<string> existFloorNameList)
        {
            InitializeComponent();
            FontFamily = new FontFamily(CommUtil.GetDefaultFont());

            this.existFloorNameList = existFloorNameList;

            if (gmapFloorLayer == null)
            {
                // A new layer starts with a fresh GUID string and the name "Floor". The rotation
                // box is seeded with 0 so that OK can parse it if it is left unedited.
                GMapFloorLayer = new GMapFloorLayer(Guid.NewGuid().ToString(), "Floor", new PointLatLng(), new PointLatLng(),
                    "", string.Empty, 0, GMapObjectType.FloorLayer, string.Empty, true);

                double dAngle = 0;
                xTextBoxImageRotateAngle.Text = dAngle.ToString();
            }
            else
            {
                // Edits go to the object that Clone returns, not to the passed layer.
                GMapFloorLayer = gmapFloorLayer.Clone() as GMapFloorLayer;
                xTextBoxName.Text = GMapFloorLayer.Name;
                // Only the file name is stored, so the full path is rebuilt under the image
                // folder. If that file is gone, the box is cleared and OK's file check fails until
                // another image is browsed.
                xTextBoxImagePath.Text = GMapConstSet.GMapImagePath + GMapFloorLayer.BackImageFileNameExtOnly;
                if (!File.Exists(xTextBoxImagePath.Text))
                    xTextBoxImagePath.Text = string.Empty;

                xTextBoxImageRotateAngle.Text = GMapFloorLayer.BackImageRotateAngle.ToString();
            }
        }

        private void DisableUI()
        {
            xGridMainUI.IsEnabled = false;
            xButtonOK.IsEnabled = false;
        }

        /// <summary>
        /// Lets the user move the window by dragging this border with the left button.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void xButtonBrowse_Click(object sender, RoutedEventArgs e)
        {

            string path = GMapConstSet.GMapImagePath;

            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Title = "Set Floor Image";
            dlg.FileName = "*.jpg;*.png;*.bmp";
            dlg.Filter = "image Files (*.jpg;*.png;*.bmp)|*.jpg;*.png;*.bmp";
            dlg.InitialDirectory = path;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // CheckFileExists already requires an existing file, so this check only catches a
                // file removed after it was chosen.
                if (!File.Exists(dlg.FileName))
                {
                    MessageBox.Show("파일이 존재하지 않습니다");
                    return;
                }


                // Only the path is recorded here. The copy into the image folder waits until OK,
                // so a cancelled dialog copies nothing.
                xTextBoxImagePath.Text = dlg.FileName;
            }
        }

        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            string strName = xTextBoxName.Text;
            string imagePath = xTextBoxImagePath.Text;
            string angle = xTextBoxImageRotateAngle.Text;

            if (string.IsNullOrWhiteSpace(strName))
            {
                MessageBox.Show("이름이 입력되지 않았습니다");
                return;
            }


            bool bHasSameName = false;

            // The loop is skipped when the entered name equals the layer's current name ignoring
            // case. Keeping or recasing the layer's own name therefore passes even though the list
            // holds it. Otherwise any match ignoring case, such as "floor 1" against "Floor 1",
            // rejects the name.
            for (int i = 0; i < existFloorNameList.Count; i++)
            {
                if (GMapFloorLayer.Name.ToUpper() != strName.ToUpper())
                {
                    if (strName.ToUpper() == existFloorNameList[i].ToUpper())
                    {
                        bHasSameName = true;
                        break;
                    }
                }
            }

            if (bHasSameName)
            {
                MessageBox.Show("같은 이름의 층이 이미 존재합니다");
                return;
            }


            double dAngle=0;
            // Parsed with the current culture. Any number, such as "90" or "-12.5", is accepted.
            if(!double.TryParse(angle, out dAngle))
            {
                MessageBox.Show("Image Rotate 값은 숫자여야 합니다");
                return;
            }

            if(!File.Exists(imagePath))
            {
                MessageBox.Show("이미지 파일이 존재하지 않습니다");
                return;
            }

            // imageFile을 images Folder로 copy
            // 선택된 파일의 폴더, 확장자, 파일이름을 가져온다.
            string imageFolderName = Path.GetDirectoryName(imagePath);
            string imageExtentionName = Path.GetExtension(imagePath);
            string imageRawFileName = Path.GetFileNameWithoutExtension(imagePath);
            string imageFileName = Path.GetFileName(imagePath);

            // GetDirectoryName drops the trailing separator, so one is added before the path is
            // compared with the image folder, ignoring case. A file already in that folder keeps
            // its name. A file elsewhere is copied to the path that GetUniqueImageFilePath
            // returns, and only that copy's file name is kept.
            if ((imageFolderName + "\\").ToUpper() != GMapConstSet.GMapImagePath.ToUpper())
            {
                string destFilePath = GMapConstSet.GetUniqueImageFilePath(imageRawFileName, imageExtentionName);

                File.Copy(imagePath, destFilePath);

                imageFileName = Path.GetFileName(destFilePath);
            }

           
            // The layer is written only after every check and the copy succeed, so rejected input
            // leaves it unchanged.
            GMapFloorLayer.Name = strName;
            GMapFloorLayer.BackImageFileNameExtOnly = imageFileName;
            GMapFloorLayer.BackImageRotateAngle = dAngle;

            // Setting DialogResult on a window shown with ShowDialog makes ShowDialog return this
            // value to the caller.
            DialogResult = true;
            Close();

        }

        private void xButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // False tells the caller not to use GMapFloorLayer.
            DialogResult = false;
            Close();
        }

        private void xButtonClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        // NOTE POPUP
        private void ShowPopup(string strMsg)
        {
            OneBtnMessageView oMessageView = new OneBtnMessageView();

            ViewModel.OneBtnMessageViewModel vm = new ViewModel.OneBtnMessageViewModel();
            vm.MessageType = Infrastructure.IMAGE_TYPE.WARNING_ICON;
            vm.Message = strMsg;

            oMessageView.DataContext = vm;
            oMessageView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            oMessageView.ShowDialog();
        }



    }
}
