using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace XTile
{
    /// <summary>
    /// A tile of a video screen as it is shown: its size and the camera name drawn on it.
    /// </summary>
    public class Tile
    {
        private readonly int m_nWidth;
        private readonly int m_nHeight;
        private readonly string m_strText;

        public Tile(int nWidth, int nHeight, string strText)
        {
            m_nWidth = nWidth < 1 ? 1 : nWidth;
            m_nHeight = nHeight < 1 ? 1 : nHeight;
            m_strText = strText ?? string.Empty;
        }

        /// <summary>
        /// The picture the tile shows, as 24-bit BGR rows (stride width * 3).
        /// </summary>
        public void GetCaptureImage(ref int nWidth, ref int nHeight, ref byte[] btCaptureBuffer)
        {
            nWidth = m_nWidth;
            nHeight = m_nHeight;
            btCaptureBuffer = new byte[m_nWidth * m_nHeight * 3];
            using (Bitmap bitmap = new Bitmap(m_nWidth, m_nHeight, PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Black);
                    graphics.DrawString(m_strText, SystemFonts.DefaultFont, Brushes.White, 4, 4);
                }
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, m_nWidth, m_nHeight), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                for (int y = 0; y < m_nHeight; y++)
                    Marshal.Copy(data.Scan0 + y * data.Stride, btCaptureBuffer, y * m_nWidth * 3, m_nWidth * 3);
                bitmap.UnlockBits(data);
            }
        }
    }
}
