using System.Net;
using System.Text.RegularExpressions;
using ConfigurationManager.Model;

namespace ConfigurationManager.Infrastructure
{
    public partial class CMCommUtil
    {
        /// <summary>
        /// Set while a page sorts devices that federation sites may also hold.
        /// </summary>
        public static bool IsFederationRequiredForDevices;

        /// <summary>
        /// Dotted IPv4 text with four numbers of 0 to 255, such as 192.168.0.10.
        /// </summary>
        public static bool IsValidIP(string strIP)
        {
            IPAddress address;
            return strIP != null && Regex.IsMatch(strIP, @"^\d{1,3}(\.\d{1,3}){3}$") && IPAddress.TryParse(strIP, out address);
        }

        /// <summary>
        /// Six hex pairs, joined by ':' or '-' or not at all, such as 00:16:6C:12:34:56.
        /// </summary>
        public static bool IsValidMAC(string strMac)
        {
            return strMac != null && Regex.IsMatch(strMac, @"^[0-9A-Fa-f]{2}([:\-]?[0-9A-Fa-f]{2}){5}$");
        }

        /// <summary>
        /// The header image of a tree node: the image named after the type of the unit it holds.
        /// </summary>
        public static string GetTreeHeaderImageString(EnhancedTreeViewItem item)
        {
            UnitModel unitModel = item as UnitModel;
            string strName = (unitModel != null && unitModel.UnitType != null) ? unitModel.UnitType.Name : item.GetType().Name;
            return "/ConfigurationManager;component/Images/Tree/" + strName + ".png";
        }
    }
}
