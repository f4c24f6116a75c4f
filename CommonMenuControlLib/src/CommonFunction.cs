/*
 * Turns a packed 24-bit pixel buffer into a GDI+ bitmap by copying it row by row into the bitmap's
 * locked memory.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CommonMenuControlLib
{
    public static class CommonFunction
    {
        /// <summary>
        /// A bitmap of 24-bit BGR rows (stride width * 3), such as a tile's capture.
        /// </summary>
        public static Bitmap CopyDataToBitmap(int nWidth, int nHeight, byte[] btData)
        {
            Bitmap bitmap = new Bitmap(nWidth, nHeight, PixelFormat.Format24bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, nWidth, nHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // Copies one row at a time because bitmap rows are padded to a multiple of four bytes.
            // Example: a width of 5 gives 15 source bytes per row but a stride of 16.
            for (int y = 0; y < nHeight; y++)
                Marshal.Copy(btData, y * nWidth * 3, data.Scan0 + y * data.Stride, nWidth * 3);
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
