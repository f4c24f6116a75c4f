using System;
using System.IO;

namespace DllGoogleMapViewerMan.Common
{
    /// <summary>
    /// A point on the map in decimal degrees.
    /// </summary>
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public enum GMapObjectType
    {
        Icon,
        FloorLayer,
        FavoriteRoute,
    }

    /// <summary>
    /// Where an icon's text stands beside it.
    /// </summary>
    public enum GMapTextPosition
    {
        Left,
        Top,
        Right,
        Bottom,
        Center,
    }

    /// <summary>
    /// Fixed values of the map: the folder of its images (GMapImage beside the program) and the
    /// default route width.
    /// </summary>
    public static class GMapConstSet
    {
        public static readonly string GMapImagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GMapImage") + "\\";

        public const int RouteDefaultLineThicknessMiter = 5;

        /// <summary>
        /// A path in the image folder for the file name and extension that no file holds yet:
        /// name.png, then name_1.png, name_2.png, ...
        /// </summary>
        public static string GetUniqueImageFilePath(string strRawFileName, string strExtension)
        {
            Directory.CreateDirectory(GMapImagePath);
            string strPath = GMapImagePath + strRawFileName + strExtension;
            for (int i = 1; File.Exists(strPath); i++)
                strPath = GMapImagePath + strRawFileName + "_" + i + strExtension;
            return strPath;
        }
    }
}
