/*
 * Gives CustomTextBox a numbered set of preset skins. Setting Style loads left, center and right
 * sprites from the project resources, black text for every state, a 3-pixel margin and a BackAlpha
 * value, and the constructor applies preset 0. The fourth image slot is null in every preset, so
 * each one uses the three-part frame drawing as long as its resources load. Each assignment inside
 * a case goes through a base setter that redraws or lays out the control again.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CommonMessageForms
{
    public class CustomTextBoxEx : CustomTextBox
    {
        #region Data Members

        #region Independence

        /// <summary>
        /// Backing value for Style; it keeps whatever number was set, including numbers with no
        /// preset.
        /// </summary>
        private int _Sytle;
        #endregion Independence

        #endregion Data Members


        /// <summary>
        /// The base constructor has already created the inner box before this runs, and BackAlpha
        /// and MultiLine forward to that box.
        /// </summary>
        public CustomTextBoxEx()
        {
            Style = 0;
        }

        #region Property Set/Get

        public int Style
        {
            get
            {
                return _Sytle;
            }
            set
            {
                _Sytle = value;
                // Values outside 0 to 4 fall to default and leave the current skin unchanged.
                switch (_Sytle)
                {
                    case 0: // Default Input
                        this.BackgroundImageSet = new Image[] 
                        { CommonMessageForms.Properties.Resources.popup_inputbox_left, 
                            CommonMessageForms.Properties.Resources.popup_inputbox_center, 
                            CommonMessageForms.Properties.Resources.popup_inputbox_right, 
                            null };
                        this.ForeColorSet = new Color[] { Color.Black, Color.Black, Color.Black, Color.Black };
                        this.HorizontalMargin = 3;
                        this.BackAlpha = 255;
                        break;
                    case 1: // Device Preference
                        this.BackgroundImageSet = new Image[] 
                        { CommonMessageForms.Properties.Resources.setup_device_input_left, 
                            CommonMessageForms.Properties.Resources.setup_device_input_center, 
                            CommonMessageForms.Properties.Resources.setup_device_input_right, 
                            null };
                        this.ForeColorSet = new Color[] { Color.Black, Color.Black, Color.Black, Color.Black };
                        this.HorizontalMargin = 3;
                        this.BackAlpha = 255;
                        // Only this preset turns MultiLine on and no case turns it off, so it
                        // stays on after switching to another style.
                        this.MultiLine = true;
                        break;
                    case 2: // Login
                        this.BackgroundImageSet = new Image[] 
                        { CommonMessageForms.Properties.Resources.login_input_left, 
                            CommonMessageForms.Properties.Resources.login_input_center, 
                            CommonMessageForms.Properties.Resources.login_input_right, 
                            null };
                        this.ForeColorSet = new Color[] { Color.Black, Color.Black, Color.Black, Color.Black };
                        this.HorizontalMargin = 3;
                        // Presets 2 and 4 load the same sprites and settings, both with BackAlpha
                        // 0 where the others use 255.
                        this.BackAlpha = 0;
                        break;
                    case 3:
                        this.BackgroundImageSet = new Image[] 
                        { CommonMessageForms.Properties.Resources.popup_list_input_left, 
                            CommonMessageForms.Properties.Resources.popup_list_input_center, 
                            CommonMessageForms.Properties.Resources.popup_list_input_right, 
                            null };
                        this.ForeColorSet = new Color[] { Color.Black, Color.Black, Color.Black, Color.Black };
                        this.HorizontalMargin = 3;
                        this.BackAlpha = 255;
                        break;
                    case 4:
                        this.BackgroundImageSet = new Image[] 
                        { CommonMessageForms.Properties.Resources.login_input_left, 
                            CommonMessageForms.Properties.Resources.login_input_center, 
                            CommonMessageForms.Properties.Resources.login_input_right, 
                            null };
                        this.ForeColorSet = new Color[] { Color.Black, Color.Black, Color.Black, Color.Black };
                        this.HorizontalMargin = 3;
                        this.BackAlpha = 0;
                        break;
                    default:
                        break;
                }
            }
        }


        #endregion Property Set/Get
    }
}
