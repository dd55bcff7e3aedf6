/*
 * Finds the largest Arial font whose text fits a box, and measures text drawn with a given font.
 */
using System.Windows.Forms;

namespace EvtaDor.AppWPF
{
    public class Text01
    {
        internal static System.Drawing.Font FindFont(string text, int width, int height)
        {
            int size = 0;
            System.Drawing.Font font = null;
            System.Drawing.Size sizeTest;
            do
            {
                font?.Dispose();
                font = new System.Drawing.Font("Arial", ++size);
                sizeTest = TextRenderer.MeasureText(text, font, new System.Drawing.Size(width, height), TextFormatFlags.Default);
            }
            while (sizeTest.Width < width && sizeTest.Height < height);
            font.Dispose();
            // A box too small even for 1-point text still gets the 1-point font.
            font = new System.Drawing.Font("Arial", System.Math.Max(--size, 1));
            return font;
        }

        internal static System.Drawing.Size FindSizeOfFont(string text, System.Drawing.Font font)
        {
            return TextRenderer.MeasureText(text, font);
        }
    }
}
