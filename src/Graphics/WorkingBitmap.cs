using System.Windows.Media.Imaging;

namespace EvtaDor.Graphics
{
    /// <summary>
    /// WriteableBitmap s přístupem k jednotlivým pixelům
    /// </summary>
    public class WorkingBitmap
    {
        public WorkingBitmap(WriteableBitmap writeableBitmap)
        {
            WriteableBitmap = writeableBitmap;
        }

        public WriteableBitmap WriteableBitmap { get; }
        public int Width => WriteableBitmap.PixelWidth;
        public int Height => WriteableBitmap.PixelHeight;

        // Vrati pixel (32 bitů na pixel) na pozici x, y
        public int GetPixel(int x, int y)
        {
            int[] pixel = new int[1];
            WriteableBitmap.CopyPixels(new System.Windows.Int32Rect(x, y, 1, 1), pixel, 4, 0);
            return pixel[0];
        }
    }
}
