using System.Windows.Forms;

namespace CommonCustomControlLib
{
    /// <summary>
    /// Radio button of the skinned panels.
    /// </summary>
    public class CustomRadioButtonEx : RadioButton
    {
        public enum RadioStyle
        {
            Default,
        }

        /// <summary>
        /// The skin preset; Default draws the framework's radio button.
        /// </summary>
        public RadioStyle Style { get; set; }
    }
}
