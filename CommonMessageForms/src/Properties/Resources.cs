/*
 * Provides the named pictures and the icon that the dialogs draw. Every property builds a new
 * 240x48 bitmap filled with Gainsboro on each read, so no image is shared or cached. The caller
 * owns each returned object, and reading a property twice gives two separate bitmaps. The icon is
 * made the same way through an icon handle taken from such a bitmap.
 */
using System.Drawing;

namespace CommonMessageForms.Properties
{
    /// <summary>
    /// The dialogs' pictures. None ships: every name gives a blank grey placeholder, 240x48, which
    /// fits the skins' strips of four frames and their 3-pixel edges.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Each call allocates a new bitmap. The Graphics is disposed right after the clear, but
        /// the bitmap is returned to the caller and stays open.
        /// </summary>
        private static Bitmap Blank()
        {
            Bitmap bitmap = new Bitmap(240, 48);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.Gainsboro);
            return bitmap;
        }

        /// <summary>
        /// Every property below calls Blank, so nothing ties the name to the content; callers get
        /// identical images whatever name they use.
        /// </summary>
        internal static Bitmap SSM_Console_Login { get { return Blank(); } }
        internal static Bitmap SSM_Console_splash1 { get { return Blank(); } }
        internal static Bitmap header_setting_btn { get { return Blank(); } }
        internal static Bitmap loading_01 { get { return Blank(); } }
        internal static Bitmap loading_02 { get { return Blank(); } }
        internal static Bitmap loading_03 { get { return Blank(); } }
        internal static Bitmap loading_04 { get { return Blank(); } }
        internal static Bitmap loading_05 { get { return Blank(); } }
        internal static Bitmap loading_06 { get { return Blank(); } }
        internal static Bitmap loading_07 { get { return Blank(); } }
        internal static Bitmap loading_08 { get { return Blank(); } }
        internal static Bitmap loading_09 { get { return Blank(); } }
        internal static Bitmap loading_10 { get { return Blank(); } }
        internal static Bitmap loading_11 { get { return Blank(); } }
        internal static Bitmap loading_12 { get { return Blank(); } }
        internal static Bitmap login_body_bottom_btn { get { return Blank(); } }
        internal static Bitmap login_check_select { get { return Blank(); } }
        internal static Bitmap login_check_unselect { get { return Blank(); } }
        internal static Bitmap login_closebox { get { return Blank(); } }
        internal static Bitmap login_input_center { get { return Blank(); } }
        internal static Bitmap login_input_left { get { return Blank(); } }
        internal static Bitmap login_input_right { get { return Blank(); } }
        internal static Bitmap login_passwordchange_btn { get { return Blank(); } }
        internal static Bitmap login_serversetting_btn { get { return Blank(); } }
        internal static Bitmap popup_bottom_btn_center { get { return Blank(); } }
        internal static Bitmap popup_bottom_btn_left { get { return Blank(); } }
        internal static Bitmap popup_bottom_btn_right { get { return Blank(); } }
        internal static Bitmap popup_close_btn { get { return Blank(); } }
        internal static Bitmap popup_folder_load { get { return Blank(); } }
        internal static Bitmap popup_inputbox_center { get { return Blank(); } }
        internal static Bitmap popup_inputbox_left { get { return Blank(); } }
        internal static Bitmap popup_inputbox_right { get { return Blank(); } }
        internal static Bitmap popup_list_input_center { get { return Blank(); } }
        internal static Bitmap popup_list_input_left { get { return Blank(); } }
        internal static Bitmap popup_list_input_right { get { return Blank(); } }
        internal static Bitmap popup_progress { get { return Blank(); } }
        internal static Bitmap popup_progress_bg { get { return Blank(); } }
        internal static Bitmap setup_device_input_center { get { return Blank(); } }
        internal static Bitmap setup_device_input_left { get { return Blank(); } }
        internal static Bitmap setup_device_input_right { get { return Blank(); } }

        internal static Icon dalbeRex
        {
            // GetHicon makes a native icon from a freshly built bitmap, and Icon.FromHandle wraps
            // that handle; a new handle is created on every read.
            get { return Icon.FromHandle(Blank().GetHicon()); }
        }
    }
}
