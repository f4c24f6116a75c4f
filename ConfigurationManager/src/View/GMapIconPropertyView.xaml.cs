/*
 * Runs a modal dialog that creates a new map icon or edits a copy of an existing one, then hands
 * the result back through GMapIcon and FilePath when the dialog returns true. The constructor
 * fills the controls from the icon, or from defaults for a new one, and only then subscribes the
 * change handlers. RefreshText and RefreshPreviewIconSize keep the label preview and the image
 * preview in step as the user edits. The OK handler validates the inputs in a fixed order and
 * stops at the first failure with a popup. Only after every check passes does it write the
 * coordinates, size and file name into the icon and close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using DllGoogleMapViewerMan.Model;
using System.Windows;
using CommonLib;
using Xceed.Wpf.Toolkit;
using DllGoogleMapViewerMan.Util;
using DllGoogleMapViewerMan.Common;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.ViewModel;

using System.Windows.Media.Imaging;
using System.IO;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.View
{

    public partial class GMapIconPropertyView : Window
    {
        /// <summary>
        /// Full path of the chosen image, set only when OK succeeds; the icon itself stores just
        /// the file name part.
        /// </summary>
        public string FilePath { get; private set; }
        /// <summary>
        /// Working icon the dialog edits; callers read it after a true DialogResult.
        /// </summary>
        public GMapIcon GMapIcon { get; private set; }

        /// <summary>
        /// Pixel size of the image file, loaded by the constructor and reloaded whenever the
        /// original-size box is checked.
        /// </summary>
        private Size iconOriginSize;
        /// <summary>
        /// Width and height typed before the original-size box was checked, restored when it is
        /// unchecked; it stays at the default 0 × 0 until a check succeeds in saving them.
        /// </summary>
        private Size savedIconSize;

        /// <summary>
        /// Names of the other icons, compared case-insensitively by the OK handler to reject
        /// duplicates.
        /// </summary>
        private List<string> existIconNameList = new List<string>(); 

        public GMapIconPropertyView(GMapIcon gmapIcon, List<string> existIconNameList)
        {
            this.InitializeComponent();
            this.FontFamily = new FontFamily(CommUtil.GetDefaultFont());

            this.existIconNameList = existIconNameList;

            if (gmapIcon == null)
            {
                // New icons get a fresh Guid id and defaults that match the XAML: 36 × 36 size,
                // text size 12, black text shown at the bottom. The position stays at the default
                // PointLatLng, and the coordinate boxes start empty. The name stays empty until OK,
                // so the proposed name "Icon" is checked against the existing names.
                GMapIcon = new GMapIcon(Guid.NewGuid().ToString(), string.Empty, new PointLatLng(), string.Empty, 12, System.Windows.Media.Brushes.Black.ToString(), true, GMapTextPosition.Bottom, string.Empty, "", true,true, true, 36, 36, 20, 30, 36, 36, "");

                xTextBoxName.Text = "Icon";
            }
            else
            {
                // Edits go to the object returned by Clone, not to the caller's argument, so
                // Cancel leaves the passed-in icon as it was.
                GMapIcon = gmapIcon.Clone() as GMapIcon;

                xTextBoxName.Text = GMapIcon.Name;
                xTextBoxTextSize.Text = GMapIcon.TextSize.ToString();

                // The hide-text box is the inverse of IsVisibleText; the OK handler negates it
                // back when saving.
                if (GMapIcon.IsVisibleText == true)
                {
                    xCheckBoxHideText.IsChecked = false;
                }
                else
                {
                    xCheckBoxHideText.IsChecked = true;
                }

                // Maps the stored alignment to the combo box text; any other value falls back to
                // Bottom, the same fallback used by the OK handler and RefreshText.
                if (GMapIcon.TextAlign == GMapTextPosition.Left)
                {
                    xComboBoxTextPosition.Text = "Left";
                }
                else if (GMapIcon.TextAlign == GMapTextPosition.Top)
                {
                    xComboBoxTextPosition.Text = "Top";
                }
                else if (GMapIcon.TextAlign == GMapTextPosition.Right)
                {
                    xComboBoxTextPosition.Text = "Right";
                }
                else if (GMapIcon.TextAlign == GMapTextPosition.Bottom)
                {
                    xComboBoxTextPosition.Text = "Bottom";
                }
                else if (GMapIcon.TextAlign == GMapTextPosition.Center)
                {
                    xComboBoxTextPosition.Text = "Center";
                }
                else
                {
                    xComboBoxTextPosition.Text = "Bottom";
                }

                // TextColor holds a brush string such as the one SolidColorBrush.ToString writes
                // in the OK handler, so BrushConverter can read it back into a color here.
                xColorPicker.SelectedColor = (((
                     new System.Windows.Media.BrushConverter()).ConvertFromString(GMapIcon.TextColor) as SolidColorBrush)).Color;

                // Only the file name is stored on the icon, so the image is looked up in the
                // shared image folder; if it is no longer there, the path box is left empty and
                // the user has to pick a file again.
                if (File.Exists(GMapConstSet.GMapImagePath + GMapIcon.FileNameExtOnly))
                {
                    xTextBoxFilePath.Text = GMapConstSet.GMapImagePath + GMapIcon.FileNameExtOnly;
                }
                else
                {
                    xTextBoxFilePath.Text = string.Empty;
                }

                iconOriginSize = GMapImageUtil.GetImageSize(xTextBoxFilePath.Text);

                double iconWidth = 0;
                double iconHeight = 0;
                double iconX = 0;
                double iconY = 0;

                double.TryParse(GMapIcon.ObjectX.ToString(), out iconX);
                double.TryParse(GMapIcon.ObjectY.ToString(), out iconY);

                double.TryParse(GMapIcon.ObjectWidth.ToString(), out iconWidth);
                double.TryParse(GMapIcon.ObjectHeight.ToString(), out iconHeight);

                // Both position grids are filled from the same centre point here, and this is the
                // only place that happens; switching the radio buttons later does not copy values
                // between the decimal and DMS boxes.
                xTextBoxDDDLat.Text = GMapIcon.CenterLatLng.Lat.ToString();
                xTextBoxDDDLng.Text = GMapIcon.CenterLatLng.Lng.ToString();
                RefreshDMS(GMapIcon.CenterLatLng.Lat, GMapIcon.CenterLatLng.Lng);

                xTextBoxIconWidth.Text = iconWidth.ToString();
                xTextBoxIconHeight.Text = iconHeight.ToString();

                if (File.Exists(xTextBoxFilePath.Text))
                {
                    // The preview is loaded only when the file exists, because building a
                    // BitmapImage from a missing path would throw.
                    this.xImagePreview.Source = CreateBitmapFromUri(
                        new Uri(xTextBoxFilePath.Text));
                }

                // A locked icon can be viewed but not changed: the main grid and the OK button are
                // disabled, so nothing is written back.
                if (GMapIcon.IsLocked == true)
                    DisableUI();

            }




            // Runs once by hand because the change handlers are not yet subscribed, so the
            // assignments above raise none of them.
            RefreshPreviewIconSize();
            RefreshText();


            // Subscribing only after the controls are filled stops the initial assignments from
            // firing these handlers, for example setting the width boxes does not reach
            // RefreshPreviewIconSize twice.
            xTextBoxName.TextChanged += xTextBoxName_TextChanged;
            xTextBoxTextSize.TextChanged += xTextBoxTextSize_TextChanged;

            xCheckBoxOriginSize.Checked += xCheckBoxOriginSize_Checked;
            xCheckBoxOriginSize.Unchecked += xCheckBoxOriginSize_Unchecked;
            xTextBoxIconWidth.TextChanged += xTextBoxIconWidth_TextChanged;
            xTextBoxIconHeight.TextChanged += xTextBoxIconHeight_TextChanged;


            xRadioButtonPositionDMS.Checked += xRadioButtonPositionDMS_Checked;
            xRadioButtonPositionDDD.Checked += xRadioButtonPositionDDD_Checked;

            xComboBoxTextPosition.SelectionChanged += xComboBoxTextPosition_SelectionChanged;
        }

        void xComboBoxTextPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshText();
        }


        /// <summary>
        /// The two radio buttons only swap which grid is shown; the checked one also decides which
        /// grid the OK handler reads the position from.
        /// </summary>
        void xRadioButtonPositionDMS_Checked(object sender, RoutedEventArgs e)
        {
            xGridPositionDMS.Visibility = Visibility.Visible;
            xGridPositionDDD.Visibility = Visibility.Collapsed;
        }

        void xRadioButtonPositionDDD_Checked(object sender, RoutedEventArgs e)
        {
            xGridPositionDDD.Visibility = Visibility.Visible;
            xGridPositionDMS.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds a decimal position from the DMS boxes. A box that does not parse counts as 0,
        /// because TryParse writes 0 on failure. The converter's result is negated afterwards for
        /// South or West, so if it gives 37.5 and South is selected, the latitude becomes -37.5.
        /// </summary>
        private DecimalLocation ConvertDMSToDDD()
        {
            int latD, latM;
            int lngD, lngM;
            double latS, lngS;

            int.TryParse(xTextBoxDMSLatD.Text, out latD);
            int.TryParse(xTextBoxDMSLatM.Text, out latM);
            double.TryParse(xTextBoxDMSLatS.Text, out latS);

            int.TryParse(xTextBoxDMSLngD.Text, out lngD);
            int.TryParse(xTextBoxDMSLngM.Text, out lngM);
            double.TryParse(xTextBoxDMSLngS.Text, out lngS);

            DmsLocation dmsLocation = new DmsLocation();
            dmsLocation.Latitude.Type = PointType.Latitude;
            dmsLocation.Latitude.Degrees = latD;
            dmsLocation.Latitude.Minutes = latM;
            dmsLocation.Latitude.Seconds = latS;
            dmsLocation.Longitude.Type = PointType.Longitude;
            dmsLocation.Longitude.Degrees = lngD;
            dmsLocation.Longitude.Minutes = lngM;
            dmsLocation.Longitude.Seconds = lngS;

            DecimalLocation decimalLocation = GMapDMSDDDConverter.Convert(dmsLocation);

            // The hemisphere is found by comparing the combo text with the localized string, so
            // both must come from the same language resource.
            if (xComboBoxLatType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE"))
                decimalLocation.Latitude = decimalLocation.Latitude * -1;
            if (xComboBoxLngType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE"))
                decimalLocation.Longitude = decimalLocation.Longitude * -1;

            return decimalLocation;
        }

        /// <summary>
        /// Shows a decimal position in the DMS boxes. The hemisphere is taken from the sign of the
        /// converted degrees, and the degrees box shows the absolute value, so -37 degrees appears
        /// as 37 with South selected.
        /// </summary>
        private void RefreshDMS(double lat, double lng)
        {
            DecimalLocation decimalLocation = new DecimalLocation();
            decimalLocation.Latitude = (decimal)lat;
            decimalLocation.Longitude = (decimal)lng;

            DmsLocation dmsLocation = GMapDMSDDDConverter.Convert(decimalLocation);

            if (dmsLocation.Latitude.Degrees < 0)
            {
                xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE");
            }
            else
            {
                xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_NORTH_LATITUDE");
            }

            xTextBoxDMSLatD.Text = Math.Abs(dmsLocation.Latitude.Degrees).ToString();
            xTextBoxDMSLatM.Text = dmsLocation.Latitude.Minutes.ToString();
            xTextBoxDMSLatS.Text = dmsLocation.Latitude.Seconds.ToString();

            if (dmsLocation.Longitude.Degrees < 0)
            {
                xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE");
            }
            else
            {
                xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_EAST_LONGITUDE");
            }

            xTextBoxDMSLngD.Text = Math.Abs(dmsLocation.Longitude.Degrees).ToString();
            xTextBoxDMSLngM.Text = dmsLocation.Longitude.Minutes.ToString();
            xTextBoxDMSLngS.Text = dmsLocation.Longitude.Seconds.ToString();
        }

        /// <summary>
        /// Disables the whole editing area together with OK; the cancel and close handlers stay
        /// available to leave the dialog.
        /// </summary>
        private void DisableUI()
        {
            xGridMainUI.IsEnabled = false;
            xButtonOK.IsEnabled = false;
        }

        #region Event Handlers

        void xTextBoxIconWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshPreviewIconSize();
        }

        void xTextBoxIconHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshPreviewIconSize();
        }

        /// <summary>
        /// Reloads the file's pixel size from the current path box, so a newly chosen image is
        /// measured. It saves the typed size only when both boxes parse; otherwise it returns
        /// before showing the original size, and a later uncheck restores whatever savedIconSize
        /// already held.
        /// </summary>
        void xCheckBoxOriginSize_Checked(object sender, RoutedEventArgs e)
        {
            iconOriginSize = GMapImageUtil.GetImageSize(xTextBoxFilePath.Text);

            
            double width = 0;
            double height = 0;

            if (double.TryParse(xTextBoxIconWidth.Text, out width) == false) return;
            if (double.TryParse(xTextBoxIconHeight.Text, out height) == false) return;

            savedIconSize = new Size(width, height);
            xTextBoxIconWidth.Text = iconOriginSize.Width.ToString();
            xTextBoxIconHeight.Text = iconOriginSize.Height.ToString();
        }

        /// <summary>
        /// Puts back the width and height saved by the checked handler; these assignments go
        /// through the width and height TextChanged handlers and resize the preview.
        /// </summary>
        void xCheckBoxOriginSize_Unchecked(object sender, RoutedEventArgs e)
        {
            xTextBoxIconWidth.Text = savedIconSize.Width.ToString();
            xTextBoxIconHeight.Text = savedIconSize.Height.ToString();
        }
        #endregion

        /// <summary>
        /// OnLoad makes the bitmap read the whole file during EndInit, so the image file is not
        /// kept open after the preview is built.
        /// </summary>
        public static ImageSource CreateBitmapFromUri(Uri source)
        {
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.UriSource = source;
            bi.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            bi.EndInit();

            return bi;
        }

        #region Control Event Handler

        /// <summary>
        /// Lets the borderless window be dragged by its border; DragMove must be called while the
        /// left button is down, which this handler guarantees.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Checks run in order: name, preview size, duplicate name, text size, image file, numeric
        /// size, then position. Each failure shows a message and returns, leaving the dialog open.
        /// </summary>
        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            string iconName = xTextBoxName.Text;
            if (string.IsNullOrWhiteSpace(iconName))
            {
                ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_CONFIRM_NAME"));
                return;
            }

            // Reads the preview image's size rather than the text boxes; RefreshPreviewIconSize
            // keeps it in step. Text that does not parse becomes 0 there and fails this 18 to 48
            // range, as does 50.
            if ((xImagePreview.Width < 18 || xImagePreview.Width > 48) ||
                (xImagePreview.Height < 18 || xImagePreview.Height > 48))
            {
                ShowPopup("아이콘 사이즈 값의 범위는 18 ~ 48입니다. 다시 입력해주세요.");
                return;
            }

            bool nameDupId = false;
            // The duplicate check is skipped when the name only differs from the icon's current
            // name by case, so renaming "Cam1" to "cam1" passes. A new icon starts with an empty
            // name, so any non-blank name is checked against every entry.
            for (int i = 0; i < existIconNameList.Count; i++)
            {
                if (GMapIcon.Name.ToUpper() != iconName.ToUpper())
                {
                    if (iconName.ToUpper() == existIconNameList[i].ToUpper())
                    {
                        nameDupId = true;
                        break;
                    }
                }
            }

            if (nameDupId)
            {
                ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_EXIST_SAME_NAME"));
                return;
            }

            // From here on the working icon is changed even though later checks may still return;
            // it is only handed back through a true DialogResult.
            GMapIcon.Name = xTextBoxName.Text;
            

            GMapIcon.TextColor = new System.Windows.Media.SolidColorBrush(xColorPicker.SelectedColor).ToString();
            GMapIcon.Text = xTextBoxName.Text;
            // Saving inverts the hide-text box back into IsVisibleText, mirroring the constructor.
            GMapIcon.IsVisibleText = !(xCheckBoxHideText.IsChecked.Value);

            if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Left.ToString().ToUpper())
            {
                GMapIcon.TextAlign = GMapTextPosition.Left;
            }
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Top.ToString().ToUpper())
            {
                GMapIcon.TextAlign = GMapTextPosition.Top;
            }
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Right.ToString().ToUpper())
            {
                GMapIcon.TextAlign = GMapTextPosition.Right;
            }
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Bottom.ToString().ToUpper())
            {
                GMapIcon.TextAlign = GMapTextPosition.Bottom;
            }
            else if (xComboBoxTextPosition.Text.ToUpper() == GMapTextPosition.Center.ToString().ToUpper())
            {
                GMapIcon.TextAlign = GMapTextPosition.Center;
            }
            else
            {
                GMapIcon.TextAlign = GMapTextPosition.Bottom;
            }

            // An empty size box is rejected first with its own message and the focus moved to it.
            if (string.IsNullOrEmpty(xTextBoxTextSize.Text) == true )
            {
                ShowPopup(TranslationManager.Instance.Translate("IDS_CMS_GIS_SIZE_CHECK").ToString());
                xTextBoxTextSize.Focus();
                return;
            }
            GMapIcon.TextSize = 12;
            if (string.IsNullOrEmpty(xTextBoxTextSize.Text) == false)
            {
                // TryParse writes 0 when the text is not a number, so non-numeric input falls
                // below 10 and is rejected. The range 10 to 20 is inclusive: "15" is accepted,
                // "9.5" and "21" are not.
                double textSize = 10;
                double.TryParse(xTextBoxTextSize.Text, out textSize);
                if (textSize < 10 || textSize > 20)
                {
                    ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_GMAP_TEXT_SIZE"));
                    return;
                }
                // double.Parse cannot fail here because TryParse already accepted the same text.
                GMapIcon.TextSize = double.Parse(xTextBoxTextSize.Text);
            }


            if (string.IsNullOrWhiteSpace(xTextBoxFilePath.Text))
            {
                ShowPopup("이미지 파일을 선택해 주십시요.");
                return;
            }

            if (!File.Exists(xTextBoxFilePath.Text))
            {
                ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_MSG_FILE_WRONG"));
                return;
            }

            double iconWidth = 0;
            double iconHeight = 0;

            if (double.TryParse(xTextBoxIconWidth.Text, out iconWidth) == false
                             || double.TryParse(xTextBoxIconHeight.Text, out iconHeight) == false)
            {
                ShowPopup("Width,Height는 숫자여야 합니다");
                return;
            }
            
            // Zero passes this test, but the earlier 18 to 48 check on the preview size has
            // already rejected such values.
            if (iconWidth < 0 || iconHeight < 0)
            {
                ShowPopup("넓이,높이는 0보다 커야 합니다");
                return;
            }

            GMapIcon.ObjectWidth = iconWidth;
            GMapIcon.ObjectHeight = iconHeight;

            // The pinned size is always set to the same values as the object size.
            GMapIcon.PinnedWidth = iconWidth;
            GMapIcon.PinnedHeight = iconHeight;

            FilePath = xTextBoxFilePath.Text;
            // Only the file name is stored, and the constructor rebuilds the path from the image
            // folder, so a file picked from another folder is not found when the icon is edited
            // again.
            GMapIcon.FileNameExtOnly = Path.GetFileName(FilePath);
            

            double lat = 0;
            double lng = 0;


            // The position is read from whichever grid is active. DMS input never fails, because
            // unparsed boxes count as 0, while the decimal boxes must parse.
            if (xRadioButtonPositionDMS.IsChecked == true)
            {
                DecimalLocation pointInfo = ConvertDMSToDDD();
                lat = (double)pointInfo.Latitude;
                lng = (double)pointInfo.Longitude;
            }
            else
            {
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
            // The position is replaced only after every check has passed, so a failed OK leaves
            // CenterLatLng as it was.
            GMapIcon.CenterLatLng = new PointLatLng(lat, lng);


            // The caller sees true here and can then read GMapIcon and FilePath.
            DialogResult = true;
            Close();
        }



        /// <summary>
        /// Returns false, so the caller ignores the working copy; for an existing icon the caller's
        /// own object was never changed.
        /// </summary>
        private void xButtonCancel_Click(object sender, RoutedEventArgs e)
        {



            DialogResult = false;
            Close();
        }

        private void xButtonClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }



        /// <summary>
        /// The dialog opens in the image folder and filters to jpg, png and bmp files. The file is
        /// checked again after OK before the path box and preview are updated. The size boxes are
        /// left as they are, so the original-size box must be checked again to pick up the new
        /// image's size.
        /// </summary>
        private void xButtonShowFileDialogue_Click(object sender, RoutedEventArgs e)
        {
            string iconPath = GMapConstSet.GMapImagePath;

            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

            
            
            dlg.Title = (string)TranslationManager.Instance.Translate("IDS_CMS_RESTORE");
            // Preset to the pattern so the name box starts showing the accepted extensions.
            dlg.FileName = "*.jpg;*.png;*.bmp";
            dlg.Filter = "image Files (*.jpg;*.png;*.bmp)|*.jpg;*.png;*.bmp";
            dlg.InitialDirectory = iconPath;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!File.Exists(dlg.FileName))
                {
                    ShowPopup(CommonLib.Language.GetInstance().GetText("IDS_CMS_MSG_FILE_WRONG"));
                    return;
                }
                else
                {
                    xTextBoxFilePath.Text = dlg.FileName;
                    this.xImagePreview.Source = CreateBitmapFromUri(
                        new Uri(dlg.FileName));
                }
            }
        }

        #endregion

        private void xTextBoxName_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshText();
        }

        /// <summary>
        /// The preview is refreshed only for numeric sizes, and it is not limited to the 10 to 20
        /// range that the OK handler enforces.
        /// </summary>
        private void xTextBoxTextSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            double textSize = 12;

            if (double.TryParse(xTextBoxTextSize.Text, out textSize))
            {
                RefreshText();
            }
        }

        /// <summary>
        /// Applies the name, color and size to all five label previews, then shows at most one of
        /// them. With hide-text checked, all are collapsed; otherwise the selected position is
        /// shown, and unknown text falls back to Bottom.
        /// </summary>
        private void RefreshText()
        {
            // Returns while the size box field is still null, as it can be if a handler runs
            // before InitializeComponent has assigned every named control.
            if (this.xTextBoxTextSize == null) return;

            double textSize = 12;

            // A size that does not parse leaves the whole preview as it was, including its
            // visibility.
            if (!double.TryParse(xTextBoxTextSize.Text, out textSize))
                return;


            xTextBlockPreviewTop.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewTop.FontSize = textSize;
            xTextBlockPreviewTop.Text = xTextBoxName.Text;
            xTextBlockPreviewBottom.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewBottom.FontSize = textSize;
            xTextBlockPreviewBottom.Text = xTextBoxName.Text;
            xTextBlockPreviewLeft.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewLeft.FontSize = textSize;
            xTextBlockPreviewLeft.Text = xTextBoxName.Text;
            xTextBlockPreviewRight.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewRight.FontSize = textSize;
            xTextBlockPreviewRight.Text = xTextBoxName.Text;
            xTextBlockPreviewCenter.Foreground = new SolidColorBrush(xColorPicker.SelectedColor);
            xTextBlockPreviewCenter.FontSize = textSize;
            xTextBlockPreviewCenter.Text = xTextBoxName.Text;

            if (xCheckBoxHideText.IsChecked == true)
            {
                xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Collapsed;
                xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Collapsed;
                xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Collapsed;
                xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Collapsed;
                xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // With no selected item the visibility is left unchanged; the comparison reads the
                // selected ComboBoxItem's Content, not the combo's Text.
                if (xComboBoxTextPosition.SelectedItem == null) return;

                string comboBoxItemString = ((ComboBoxItem)xComboBoxTextPosition.SelectedItem).Content.ToString();

                if (comboBoxItemString.ToUpper() == GMapTextPosition.Left.ToString().ToUpper())
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (comboBoxItemString.ToUpper() == GMapTextPosition.Top.ToString().ToUpper())
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (comboBoxItemString.ToUpper() == GMapTextPosition.Right.ToString().ToUpper())
                {

                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (comboBoxItemString.ToUpper() == GMapTextPosition.Bottom.ToString().ToUpper())
                {

                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (comboBoxItemString.ToUpper() == GMapTextPosition.Center.ToString().ToUpper())
                {

                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    xTextBlockPreviewLeft.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewTop.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewRight.Visibility = System.Windows.Visibility.Collapsed;
                    xTextBlockPreviewBottom.Visibility = System.Windows.Visibility.Visible;
                    xTextBlockPreviewCenter.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// TryParse overwrites the -1 starting values with 0 when parsing fails, so an empty box
        /// sets the preview to 0. Only a typed negative number is skipped and leaves the old size
        /// in place.
        /// </summary>
        private void RefreshPreviewIconSize()
        {
            double width = -1;
            double height = -1;

            double.TryParse(xTextBoxIconWidth.Text, out width);
            double.TryParse(xTextBoxIconHeight.Text, out height);

            if (width >= 0) xImagePreview.Width = width;
            if (height >= 0) xImagePreview.Height = height;
        }

        private void xTextBoxText_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshText();
        }

        /// <summary>
        /// The color picker, visibility check box and other wired handlers all refresh through the
        /// same RefreshText call, so the preview always shows the current state of every input.
        /// </summary>
        private void xColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            RefreshText();
        }

        private void xCheckBoxVisible_Click(object sender, RoutedEventArgs e)
        {
            RefreshText();
        }

        private void xCheckBoxBottomText_Click(object sender, RoutedEventArgs e)
        {
            RefreshText();
        }

        /// <summary>
        /// Shows a modal warning box centred on the screen; the calling handler waits here until it
        /// is closed and then returns.
        /// </summary>
        private void ShowPopup(string strMsg)
        {
            OneBtnMessageView msgForm = new OneBtnMessageView();
            OneBtnMessageViewModel msgModel = new OneBtnMessageViewModel();
            msgModel.MessageType = ConfigurationManager.Infrastructure.IMAGE_TYPE.WARNING_ICON;            
            msgModel.Message = strMsg;
            msgForm.DataContext = msgModel;
            msgForm.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            msgForm.ShowDialog();
        }
    }
}
