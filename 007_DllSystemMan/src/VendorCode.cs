/*
 * Supplies the vendor code constant both as text and as bytes in the system's default encoding.
 */
namespace DllSystemMan
{
    public class VendorCode
    {
        private const string vendorCodeString = "YOUR_HASP_VENDOR_CODE";

        public static byte[] Code
        {
            get { return System.Text.Encoding.Default.GetBytes(vendorCodeString); }
        }

        public static string CodeToString
        {
            get { return vendorCodeString; }
        }
    }
}
