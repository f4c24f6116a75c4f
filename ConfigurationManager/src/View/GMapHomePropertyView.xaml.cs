/*
 * A modal dialog that edits the map home, which is a zoom level and a center point. The
 * constructor works on a clone of the passed home, or on a new home for null. It shows the center
 * both as decimal degrees and, through RefreshDMS, as degrees, minutes and seconds with hemisphere
 * combo boxes. Two radio buttons switch which input grid is visible. On OK the checked button
 * decides whether the center is read from the decimal boxes or built by ConvertDMSToDDD. GMapHome
 * is written only after validation, with DialogResult true; Cancel and Close return false.
 */
using CommonLib;
using DllGoogleMapViewerMan.Common;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Util;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GmapHomeView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapHomePropertyView : Window
    {
        /// <summary>
        /// A clone of the home the dialog is opened with, or a new home when it is opened with null.
        /// </summary>
        public GMapHome GMapHome { get; private set; }

        public GMapHomePropertyView(GMapHome gmapHome)
        {

            InitializeComponent();
            FontFamily = new FontFamily(CommUtil.GetDefaultFont());

            if (gmapHome != null)
            {
                // Both input forms are filled from the same point, so they agree at the start
                // whichever radio button is checked.
                GMapHome = gmapHome.Clone() as GMapHome;

                xComboBoxZoomLevel.Text = GMapHome.ZoomLevel.ToString();
                xTextBoxDDDLat.Text = GMapHome.CenterLatLng.Lat.ToString();
                xTextBoxDDDLng.Text = GMapHome.CenterLatLng.Lng.ToString();

                RefreshDMS(GMapHome.CenterLatLng.Lat, GMapHome.CenterLatLng.Lng);
            }
            else
            {
                // No boxes are filled for a new home.
                GMapHome = new GMapHome();
            }


            // Only Checked events raised after this point switch the grids.
            xRadioButtonPositionDMS.Checked += xRadioButtonPositionDMS_Checked;
            xRadioButtonPositionDDD.Checked += xRadioButtonPositionDDD_Checked;


        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Each radio handler shows its own grid and collapses the other, so after a check exactly
        /// one input form is visible.
        /// </summary>
        private void xRadioButtonPositionDMS_Checked(object sender, RoutedEventArgs e)
        {
            xGridPositionDMS.Visibility = Visibility.Visible;
            xGridPositionDDD.Visibility = Visibility.Collapsed;
        }

        private void xRadioButtonPositionDDD_Checked(object sender, RoutedEventArgs e)
        {
            xGridPositionDDD.Visibility = Visibility.Visible;
            xGridPositionDMS.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Builds the decimal point from the six DMS boxes. A box that fails to parse, including a
        /// blank one, counts as 0, because TryParse sets its out value to 0 on failure. The
        /// hemisphere comes only from the combo boxes, where index 1 negates the converter's
        /// result. For example, if the converter gives 37.5 for 37° 30' 0", South makes it -37.5.
        /// </summary>
        private DecimalLocation ConvertDMSToDDD()
        {
            int Lat_D = 0;
            int Lat_M = 0;
            double Lat_S = 0;

            int.TryParse(xTextBoxDMSLatD.Text, out Lat_D);
            int.TryParse(xTextBoxDMSLatM.Text, out Lat_M);
            double.TryParse(xTextBoxDMSLatS.Text, out Lat_S);


            int Lng_D = 0;
            int Lng_M = 0;
            double Lng_S = 0;

            int.TryParse(xTextBoxDMSLngD.Text, out Lng_D);
            int.TryParse(xTextBoxDMSLngM.Text, out Lng_M);
            double.TryParse(xTextBoxDMSLngS.Text, out Lng_S);
            DmsLocation dmsLocation = new DmsLocation();
            dmsLocation.Latitude.Type = PointType.LAT;
            dmsLocation.Latitude.Degrees = Lat_D;
            dmsLocation.Latitude.Minutes = Lat_M;
            dmsLocation.Latitude.Seconds = Lat_S;
            dmsLocation.Longitude.Type = PointType.LNG;
            dmsLocation.Longitude.Degrees = Lng_D;
            dmsLocation.Longitude.Minutes = Lng_M;
            dmsLocation.Longitude.Seconds = Lng_S;
            DecimalLocation decimalLocation = GMapDMSDDDConverter.Convert(dmsLocation);

            if (xComboBoxLatType.SelectedIndex == 1) // South
                decimalLocation.Latitude = decimalLocation.Latitude * -1;

            if (xComboBoxLngType.SelectedIndex == 1) // West
                decimalLocation.Longitude = decimalLocation.Longitude * -1;

            return decimalLocation;

        }

        /// <summary>
        /// Fills the DMS boxes from a decimal point, with the doubles cast to decimal for the
        /// converter. A negative degrees value selects the south or west language text, and the
        /// degrees box shows the absolute value. For example, degrees -37 shows the south text and
        /// 37, while minutes and seconds are shown as returned.
        /// </summary>
        private void RefreshDMS(double lat, double lng)
        {
            DecimalLocation decimalLocation = new DecimalLocation();
            decimalLocation.Latitude = (decimal)lat;
            decimalLocation.Longitude = (decimal)lng;
            DmsLocation dms = GMapDMSDDDConverter.Convert(decimalLocation);

            if (dms.Latitude.Degrees < 0)
                xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_SOUTH_LATITUDE");
            else
                xComboBoxLatType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_NORTH_LATITUDE");


            xTextBoxDMSLatD.Text = Math.Abs(dms.Latitude.Degrees).ToString();
            xTextBoxDMSLatM.Text = dms.Latitude.Minutes.ToString();
            xTextBoxDMSLatS.Text = dms.Latitude.Seconds.ToString();

            if (dms.Longitude.Degrees < 0)
                xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_WEST_LONGITUDE");
            else
                xComboBoxLngType.Text = CommonLib.Language.GetInstance().GetText("IDS_CMS_EAST_LONGITUDE");

            xTextBoxDMSLngD.Text = Math.Abs(dms.Longitude.Degrees).ToString();
            xTextBoxDMSLngM.Text = dms.Longitude.Minutes.ToString();
            xTextBoxDMSLngS.Text = dms.Longitude.Seconds.ToString();
        }


        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            string allLatLng = xComboBoxZoomLevel.Text;

            // The zoom level must be non-blank and an integer.
            if (string.IsNullOrWhiteSpace(allLatLng))
            {
                MessageBox.Show("ZoomLevel 값이 설정되지 않았습니다");
                return;
            }

            int zoomLevel = 0;
            if (!int.TryParse(allLatLng, out zoomLevel))
            {
                MessageBox.Show("Zoom Level 값은 숫자여야 합니다");
                return;
            }


            double lat = 0;
            double lng = 0;
            // IsChecked is a nullable bool, hence the comparison with true. The DMS path never
            // rejects input, while the decimal path rejects text that does not parse with the
            // current culture.
            if (xRadioButtonPositionDMS.IsChecked == true)
            {
                DecimalLocation decmalLocation = ConvertDMSToDDD();
                lat = (double)decmalLocation.Latitude;
                lng = (double)decmalLocation.Longitude;
            }
            else
            {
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


            // The home changes only after every check passes, so a rejected value leaves the clone
            // as it was.
            GMapHome.CenterLatLng = new PointLatLng(lat, lng);
            GMapHome.ZoomLevel = zoomLevel;

            // True makes ShowDialog return true, which tells the caller to read GMapHome.
            DialogResult = true;
            Close();

        }

        private void xButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // False tells the caller not to use GMapHome.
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
