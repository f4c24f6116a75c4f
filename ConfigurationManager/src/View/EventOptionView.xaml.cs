/*
 * Switches an options panel between layouts with two check boxes. Checking chkToView or
 * chkReferenceView hides the single-event controls and one of the To or Reference panels and shows
 * two cover elements; unchecking restores them, and button_Click clears both boxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ConfigurationManager.View
{
    /// <summary>
    /// EventOptionView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EventOptionView : UserControl
    {
        public EventOptionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// chkKeepDev is set Hidden rather than Collapsed, so it keeps its layout space while the
        /// other controls collapse; the Reference panel is hidden while the To panel stays.
        /// </summary>
        private void chkToView_Checked(object sender, RoutedEventArgs e)
        {
            this.tblEventSingle.Visibility = Visibility.Collapsed;
            this.cbxEvent.Visibility = Visibility.Collapsed;
            this.chkKeepDev.Visibility = Visibility.Hidden;
            this.tblReference.Visibility = Visibility.Collapsed;            
            this.grdReference.Visibility = Visibility.Collapsed;
            this.coverMiddle2.Visibility = Visibility.Visible;
            this.coverBottom.Visibility = Visibility.Visible;            
        }

        /// <summary>
        /// Restores exactly what the Checked handler changed and collapses the covers again.
        /// </summary>
        private void chkToView_Unchecked(object sender, RoutedEventArgs e)
        {
            this.tblEventSingle.Visibility = Visibility.Visible;
            this.chkKeepDev.Visibility = Visibility.Visible;
            this.cbxEvent.Visibility = Visibility.Visible;
            this.tblReference.Visibility = Visibility.Visible;            
            this.grdReference.Visibility = Visibility.Visible;
            this.coverMiddle2.Visibility = Visibility.Collapsed;
            this.coverBottom.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Mirror of chkToView_Checked: here the To panel is hidden and the Reference panel stays
        /// visible.
        /// </summary>
        private void chkReferenceView_Checked(object sender, RoutedEventArgs e)
        {
            this.tblEventSingle.Visibility = Visibility.Collapsed;
            this.chkKeepDev.Visibility = Visibility.Hidden;
            this.cbxEvent.Visibility = Visibility.Collapsed;
            this.tblTo.Visibility = Visibility.Collapsed;
            this.grdTo.Visibility = Visibility.Collapsed;
            this.coverMiddle2.Visibility = Visibility.Visible;
            this.coverBottom.Visibility = Visibility.Visible;
        }

        private void chkReferenceView_Unchecked(object sender, RoutedEventArgs e)
        {
            this.tblEventSingle.Visibility = Visibility.Visible;
            this.chkKeepDev.Visibility = Visibility.Visible;
            this.cbxEvent.Visibility = Visibility.Visible;
            this.tblTo.Visibility = Visibility.Visible;
            this.grdTo.Visibility = Visibility.Visible;
            this.coverMiddle2.Visibility = Visibility.Collapsed;
            this.coverBottom.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Setting IsChecked to false raises Unchecked only for a box that was checked, so a box
        /// that is already unchecked sees no event.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            chkToView.IsChecked = false;
            chkReferenceView.IsChecked = false;
        }
    }
}
