/*
 * Shows a dialog that edits a favorite route's name, line color and line thickness. With no route
 * it creates a new one with a fresh GUID, the name "Route", green, the default thickness and an
 * empty point list; otherwise it works on the result of Clone. The slider and the thickness text
 * box keep each other in step. OK writes the color, the name and the rounded slider value into
 * GMapFavoriteRoute, which callers read after ShowDialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DllGoogleMapViewerMan.Model;
using DllGoogleMapViewerMan.Common;
using CommonLib;

namespace ConfigurationManager.View
{
    /// <summary>
    /// GMapRoutePropertyView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GMapRoutePropertyView : Window
    {
        /// <summary>
        /// Holds the new or cloned route that the dialog edits.
        /// </summary>
        public GMapFavoriteRoute GMapFavoriteRoute { get; private set; }

        public GMapRoutePropertyView(GMapFavoriteRoute gmapFavoriteRoute)
        {
            this.InitializeComponent();
            this.FontFamily = new System.Windows.Media.FontFamily(CommUtil.GetDefaultFont());
            if (gmapFavoriteRoute == null)
            {
                // The color is stored as the brush's string form, the same format that
                // BrushConverter parses back when an existing route is loaded.
                GMapFavoriteRoute = new GMapFavoriteRoute(Guid.NewGuid().ToString(), "Route", Brushes.Green.ToString(), GMapConstSet.RouteDefaultLineThicknessMiter, new List<PointLatLng>(), 0.7, null);
                xTextBoxName.Text = "Route";
            }
            else
            {
                GMapFavoriteRoute = gmapFavoriteRoute.Clone() as GMapFavoriteRoute;
                xTextBoxName.Text = GMapFavoriteRoute.Name;
                xSliderLineThickness.Value = GMapFavoriteRoute.LineThicknessMiter;
                xTextBoxLineThickness.Text = GMapFavoriteRoute.LineThicknessMiter.ToString();
                xColorPicker.SelectedColor = (new BrushConverter().ConvertFromString(GMapFavoriteRoute.LineColor) as SolidColorBrush).Color;
            }

            // Subscribed after the initial text is set, so filling the box in the constructor does
            // not push a value back into the slider.
            xTextBoxLineThickness.TextChanged += new TextChangedEventHandler(xTextBoxLineThickness_TextChanged);
        }

        /// <summary>
        /// Only integer text moves the slider; text such as "2.5" or an empty box leaves the slider
        /// where it is.
        /// </summary>
        private void xTextBoxLineThickness_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            int lineThickness = 1;
            if (int.TryParse(xTextBoxLineThickness.Text, out lineThickness))
                xSliderLineThickness.Value = (double)lineThickness;
        }

        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void xButtonOK_Click(object sender, RoutedEventArgs e)
        {
            GMapFavoriteRoute.LineColor = new SolidColorBrush(xColorPicker.SelectedColor).ToString();
            GMapFavoriteRoute.Name = xTextBoxName.Text;
            // Math.Round uses round-half-to-even by default, so a slider value of 2.5 saves 2 and
            // 3.5 saves 4.
            GMapFavoriteRoute.LineThicknessMiter = int.Parse(Math.Round(this.xSliderLineThickness.Value).ToString());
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

        /// <summary>
        /// If this handler runs while InitializeComponent is still building the window, the text
        /// box field can still be null, so the update is skipped.
        /// </summary>
        private void xSliderLineThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (xTextBoxLineThickness != null)
            {
                // The new text raises TextChanged, which sets the slider to that integer. For
                // example, a slider value of 3.4 becomes text "3" and then a slider value of 3.
                this.xTextBoxLineThickness.Text = int.Parse(Math.Round(this.xSliderLineThickness.Value).ToString()).ToString();
            }
        }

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
