using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CommonCustomControlLib
{
    /// <summary>
    /// Picture helpers for snapshots: scaling and writing the capture's text into the picture.
    /// </summary>
    public class CustomImageConveter
    {
        /// <summary>
        /// A new bitmap of the given size holding the whole source, scaled.
        /// </summary>
        public static Bitmap ResizeBitmap(Bitmap source, int nWidth, int nHeight)
        {
            Bitmap result = new Bitmap(nWidth, nHeight);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, new Rectangle(0, 0, nWidth, nHeight));
            }
            return result;
        }

        /// <summary>
        /// A copy of the picture with the chosen lines written on it in the given colour, with a
        /// dark outline so that they read on any picture. lstInfo holds the camera name, the date
        /// and time and the description; the bits of nOption choose them: 1 name and 2 date/time at
        /// the top left, one line each, 4 description at the bottom left. bDoubleHeight first
        /// stretches the picture to twice its height, as for a field-only video frame.
        /// </summary>
        public static Bitmap WriteDateTimetoBitmap(Bitmap source, List<string> lstInfo, int nOption, bool bDoubleHeight, Color color, int nSize, FontStyle style)
        {
            Bitmap result = ResizeBitmap(source, source.Width, bDoubleHeight ? source.Height * 2 : source.Height);
            List<string> lstTop = new List<string>();
            for (int i = 0; i < 2; i++)
            {
                if ((nOption & (1 << i)) != 0 && lstInfo != null && lstInfo.Count > i)
                    lstTop.Add(lstInfo[i]);
            }

            using (Graphics g = Graphics.FromImage(result))
            using (Font font = new Font(CommonLib.CommUtil.GetDefaultFont(), nSize, style, GraphicsUnit.Pixel))
            {
                float fLine = font.GetHeight(g);
                for (int i = 0; i < lstTop.Count; i++)
                    DrawOutlined(g, lstTop[i], font, color, new PointF(5, 5 + fLine * i));
                if ((nOption & 4) != 0 && lstInfo != null && lstInfo.Count > 2)
                    DrawOutlined(g, lstInfo[2], font, color, new PointF(5, result.Height - 5 - fLine));
            }
            return result;
        }

        private static void DrawOutlined(Graphics g, string strText, Font font, Color color, PointF pt)
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawString(strText, font, Brushes.Black, pt.X + 1, pt.Y + 1);
                g.DrawString(strText, font, brush, pt);
            }
        }
    }
}
