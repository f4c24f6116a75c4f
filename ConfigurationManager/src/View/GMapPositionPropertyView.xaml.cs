/*
 * Shows a dialog that edits a map object's icon width and height and a center coordinate. The
 * coordinate can be entered as decimal degrees or as degrees, minutes and seconds with a
 * hemisphere combo box. The constructor fills both forms from the given center, and the radio
 * buttons switch which grid is visible. On OK the size is checked and written to the object, and
 * the coordinate is read from whichever form is selected. NewCenterLatLng is then stored and the
 * dialog closes with DialogResult true, so callers read GMapObject and NewCenterLatLng after
 * ShowDialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Common;
using CommonLib;
using DllGoogleMapViewerMan.Util;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapPositionPropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapPositionPropertyView : Window
    {
        /// <summary>
        /// Assigned only when the constructor gets a non-null object; OK writes the new sizes
        /// straight into this instance.
        /// </summary>
        public GMapUIObject GMapObject { get; set; }
        /// <summary>
        /// Set only by a successful OK; cancelling or closing leaves it at its default.
        /// </summary>
        public PointLatLng NewCenterLatLng { get; set; }

        public GMapPositionPropertyView(GMapUIObject gmapUIObject, PointLatLng centerLatLng)
        {
            this.InitializeComponent();
            this.FontFamily = new System.Windows.Media.FontFamily(CommUtil.GetDefaultFont());
            // With a null object every text box keeps its XAML content and GMapObject stays
            // unassigned.
            if (gmapUIObject != null)
            {
                GMapObject = gmapUIObject;
                xTextBoxWidth.Text = gmapUIObject.ObjectWidth.ToString();
                xTextBoxHeight.Text = gmapUIObject.ObjectHeight.ToString();

                xTextBoxDDDLat.Text = centerLatLng.Lat.ToString();
                xTextBoxDDDLng.Text = centerLatLng.Lng.ToString();

                // Fills the DMS fields from the same center, so both entry forms agree when the
                // dialog opens.
                RefreshDMS(centerLatLng.Lat, centerLatLng.Lng);
            }

            // Subscribed after InitializeComponent, so a radio button checked in XAML while the
            // window is built does not reach these handlers.
            xRadioButtonPositionDMS.Checked += new RoutedEventHandler(xRadioButtonPositionDMS_Checked);
            xRadioButtonPositionDDD.Checked += new RoutedEventHandler(xRadioButtonPositionDDD_Checked);
        }

        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void xRadioButtonPositionDMS_Checked(object sender, RoutedEventArgs e)
        {
            this.xGridPositionDMS.Visibility = System.Windows.Visibility.Visible;
            this.xGridPositionDDD.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void xRadioButtonPositionDDD_Checked(object sender, RoutedEventArgs e)
        {
            this.xGridPositionDDD.Visibility = System.Windows.Visibility.Visible;
            this.xGridPositionDMS.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Any field that fails to parse is left at 0 by TryParse, so blank or non-numeric input
        /// counts as zero instead of raising an error. The value is always built as north and east,
        /// converted, and then negated according to the combo boxes. For example, if 37° 30′ 0″
        /// converts to 37.5, choosing south latitude returns -37.5.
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

            DmsLocation dmsLocationNew = new DmsLocation();
            dmsLocationNew.Latitude.Type = PointType.NorthLatitude;
            dmsLocationNew.Latitude.Degrees = latD;
            dmsLocationNew.Latitude.Minutes = latM;
            dmsLocationNew.Latitude.Seconds = latS;

            dmsLocationNew.Longitude.Type = PointType.EastLongitude;
            dmsLocationNew.Longitude.Degrees = lngD;
            dmsLocationNew.Longitude.Minutes = lngM;
            dmsLocationNew.Longitude.Seconds = lngS;

            DecimalLocation NewDecimalLocation = GMapDMSDDDConverter.Convert(dmsLocationNew);
            // The hemisphere is found by comparing the combo text with the localized string, so
            // the combo items must use the same language text.
            if (this.xComboBoxLatType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE")) NewDecimalLocation.Latitude = NewDecimalLocation.Latitude * decimal.MinusOne;
            if (this.xComboBoxLngType.Text == CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE")) NewDecimalLocation.Longitude = NewDecimalLocation.Longitude * decimal.MinusOne;

            return NewDecimalLocation;
        }

        /// <summary>
        /// Casting a NaN or infinite double to decimal throws OverflowException. A negative degree
        /// value from the converter picks south or west, and only its absolute value is shown, so
        /// the degree boxes never hold a sign.
        /// </summary>
        private void RefreshDMS(double lat, double lng)
        {
            DecimalLocation centerLatLngLocation = new DecimalLocation();
            centerLatLngLocation.Latitude = (decimal)lat;
            centerLatLngLocation.Longitude = (decimal)lng;

            DllGoogleMapViewerMan.Util.DmsLocation dmsLocation = DllGoogleMapViewerMan.Util.GMapDMSDDDConverter.Convert(centerLatLngLocation);

            if (dmsLocation.Latitude.Degrees < 0) xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE");
            else xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_NORTH_LATITUDE");

            xTextBoxDMSLatD.Text = Math.Abs(dmsLocation.Latitude.Degrees).ToString();
            xTextBoxDMSLatM.Text = dmsLocation.Latitude.Minutes.ToString();
            xTextBoxDMSLatS.Text = dmsLocation.Latitude.Seconds.ToString();

            if (dmsLocation.Longitude.Degrees < 0) xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE");
            else xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_EAST_LONGITUDE");

            xTextBoxDMSLngD.Text = Math.Abs(dmsLocation.Longitude.Degrees).ToString();
            xTextBoxDMSLngM.Text = dmsLocation.Longitude.Minutes.ToString();
            xTextBoxDMSLngS.Text = dmsLocation.Longitude.Seconds.ToString();
        }

        /// <summary>
        /// Size is parsed, range-checked and written to GMapObject before the coordinate is read.
        /// If the decimal latitude or longitude then fails to parse, the new size stays on the
        /// object while the dialog remains open.
        /// </summary>
        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            double objectWidth = 0.0;
            double objectHeight = 0.0;
            if (!double.TryParse(xTextBoxWidth.Text, out objectWidth) ||
                !double.TryParse(xTextBoxHeight.Text, out objectHeight))
            {
                ShowPopup("X, Y, Width, Height는 숫자여야 합니다.");
                return;
            }

            // Both bounds are inclusive: 18 and 48 are accepted, 17.9 and 48.1 are rejected.
            if (objectWidth < 18 || objectWidth > 48 || objectHeight < 18 || objectHeight > 48)
            {
                ShowPopup("아이콘 사이즈 값의 범위는 18 ~ 48입니다. 다시 입력해주세요.");
                return;
            }

            GMapObject.ObjectWidth = objectWidth;
            GMapObject.ObjectHeight = objectHeight;
            // The pinned size is kept equal to the object size.
            GMapObject.PinnedWidth = objectWidth;
            GMapObject.PinnedHeight = objectHeight;

            double lat = 0.0;
            double lng = 0.0;

            // IsChecked is a nullable bool, so an unset state falls through to the decimal branch.
            if (xRadioButtonPositionDMS.IsChecked == true)
            {
                DecimalLocation latLng = ConvertDMSToDDD();
                lat = (double)latLng.Latitude;
                lng = (double)latLng.Longitude;
            }
            else
            {
                // Only the decimal form reports bad input; these messages use MessageBox rather
                // than ShowPopup.
                if (!double.TryParse(xTextBoxDDDLat.Text, out lat))
                {
                    MessageBox.Show("위도값이 숫자가 아닙니다");
                    return;
                }
                if (!double.TryParse(xTextBoxDDDLng.Text, out lng))
                {
                    MessageBox.Show("경도값이 숫자가 아닙니다");
                    return;
                }
            }
            NewCenterLatLng = new PointLatLng(lat, lng);

            // Setting DialogResult requires the window to have been opened with ShowDialog; that
            // call returns this value.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Cancel and the close button both report false, so callers ignore NewCenterLatLng.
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
        /// Opens a modal warning message centered on the screen and blocks until it is dismissed.
        /// </summary>
        private void ShowPopup(string strMsg)
        {
            OneBtnMessageView dlg = new OneBtnMessageView();
            ConfigurationManager.ViewModel.OneBtnMessageViewModel viewModel = new ConfigurationManager.ViewModel.OneBtnMessageViewModel();
            viewModel.MessageType = ConfigurationManager.Infrastructure.IMAGE_TYPE.WARNING_ICON;
            viewModel.Message = strMsg;
            dlg.DataContext = viewModel;
            dlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            dlg.ShowDialog();
        }
    }
}
