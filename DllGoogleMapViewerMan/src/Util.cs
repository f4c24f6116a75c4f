/*
 * Converts coordinates between degrees-minutes-seconds and decimal degrees, and reads the pixel
 * size of an image file. Each location converter sends the latitude and the longitude through the
 * same private point converter. The sign of a coordinate travels on Degrees in the DMS form and on
 * the whole value in the decimal form.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DllGoogleMapViewerMan.Util
{
    public enum PointType
    {
        LAT,
        LNG,
        /// <summary>
        /// These names share the values LAT and LNG, so comparisons treat, for example,
        /// PointType.Latitude and PointType.LAT as equal.
        /// </summary>
        Latitude = LAT,
        Longitude = LNG,
        NorthLatitude = LAT,
        EastLongitude = LNG,
    }

    /// <summary>
    /// One coordinate in degrees, minutes and seconds; the sign of Degrees is the hemisphere.
    /// </summary>
    public class DmsPoint
    {
        public PointType Type { get; set; }
        public int Degrees { get; set; }
        public int Minutes { get; set; }
        public double Seconds { get; set; }
    }

    public class DmsLocation
    {
        /// <summary>
        /// Both points are created with their type already set, so a new DmsLocation never holds a
        /// null point.
        /// </summary>
        public DmsPoint Latitude { get; set; } = new DmsPoint { Type = PointType.LAT };
        public DmsPoint Longitude { get; set; } = new DmsPoint { Type = PointType.LNG };
    }

    public class DecimalLocation
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
    }

    /// <summary>
    /// Converts between degrees-minutes-seconds and decimal degrees: 37°30'36" is 37.51.
    /// </summary>
    public static class GMapDMSDDDConverter
    {
        public static DecimalLocation Convert(DmsLocation dmsLocation)
        {
            return new DecimalLocation { Latitude = ToDecimal(dmsLocation.Latitude), Longitude = ToDecimal(dmsLocation.Longitude) };
        }

        public static DmsLocation Convert(DecimalLocation decimalLocation)
        {
            return new DmsLocation
            {
                Latitude = ToDms(decimalLocation.Latitude, PointType.LAT),
                Longitude = ToDms(decimalLocation.Longitude, PointType.LNG),
            };
        }

        private static decimal ToDecimal(DmsPoint point)
        {
            // The minutes and seconds are added to the absolute degrees and the sign is applied to
            // the whole sum: -37°30'36" gives -(37 + 0.5 + 0.01) = -37.51.
            decimal dValue = Math.Abs(point.Degrees) + point.Minutes / 60m + (decimal)point.Seconds / 3600m;
            return point.Degrees < 0 ? -dValue : dValue;
        }

        private static DmsPoint ToDms(decimal dValue, PointType type)
        {
            decimal dAbs = Math.Abs(dValue);
            // Truncation splits out the whole degrees and minutes. For 37.51: degrees are 37,
            // minutes are 0.51 × 60 = 30.6, so nMinutes is 30, and seconds are 0.6 × 60 = 36 after
            // rounding to three decimals.
            int nDegrees = (int)dAbs;
            decimal dMinutes = (dAbs - nDegrees) * 60;
            int nMinutes = (int)dMinutes;
            return new DmsPoint
            {
                Type = type,
                Degrees = dValue < 0 ? -nDegrees : nDegrees,
                Minutes = nMinutes,
                Seconds = (double)Math.Round((dMinutes - nMinutes) * 60, 3),
            };
        }
    }

    public static class GMapImageUtil
    {
        /// <summary>
        /// The pixel size of the image file; empty when there is no such image.
        /// </summary>
        public static Size GetImageSize(string strPath)
        {
            if (!File.Exists(strPath))
                return new Size();
            using (FileStream stream = File.OpenRead(strPath))
            {
                // OnLoad decodes the image while the stream is still open, so the frame stays
                // usable after the using block closes the file. The size is taken in pixels from
                // the first frame.
                BitmapFrame frame = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
                return new Size(frame.PixelWidth, frame.PixelHeight);
            }
        }
    }
}
