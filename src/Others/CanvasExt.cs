/*
 * Renders a WPF Canvas to a bitmap, and saves a WorkingBitmap both as a PNG and as a compact
 * run-length encoded file of set and unset pixels. WriteableBitmapToFile writes fileName plus .dat
 * through the encoder below, then fileName plus .png.
 */
using EvtaDor.Graphics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EvtaDor.Others
{
    public class CanvasExt
    {
        // https://stackoverflow.com/questions/6532109/how-to-convert-a-canvas-to-an-image-in-wpf-canvas-renderto-bitmap

        public static WriteableBitmap CanvasToBitmap(Canvas canvas)
        {
            // The bitmap size comes from the canvas's Width and Height properties, at 96 DPI.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)canvas.Width, (int)canvas.Height, 96d, 96d, PixelFormats.Pbgra32);

            // needed otherwise the image output is black
            Size size = new Size(canvas.Width, canvas.Height);
            canvas.Measure(size);
            canvas.Arrange(new Rect(size));

            bmp.Render(canvas);

            return new WriteableBitmap(bmp);
        }

        public enum EnumFormat : int
        {
            Png
        }

        public static void WriteableBitmapToFile(WorkingBitmap wb, string fileName, EnumFormat format)
        {
            WriteableBitmapToFileCompresed(wb, fileName + ".dat");

            BitmapEncoder encoder = null;
            // Png is the only format, and an encoder is created only for it.
            if (format == EnumFormat.Png)
            {
                encoder = new PngBitmapEncoder();
                fileName = fileName + ".png";
            }

            using (var st = new System.IO.FileStream(
                fileName, System.IO.FileMode.Create))
            {
                encoder.Frames.Add(BitmapFrame.Create(wb.WriteableBitmap));
                encoder.Save(st);
            }
        }

        /// <summary>
        /// Each row is written as a 0 byte followed by run bytes: bit 7 set marks nonzero pixels,
        /// and the low 7 bits hold a run length from 1 to 127. Run bytes are never 0, so the 0 byte
        /// alone marks the start of a row. For a row of pixels zero, zero, set, set, set the output
        /// is 0, 2, 131. A row of all zero pixels is the single byte 0.
        /// </summary>
        public static void WriteableBitmapToFileCompresed(WorkingBitmap wb, string fileName)
        {
            System.Collections.Generic.List<byte> rowBytes = new System.Collections.Generic.List<byte>();

            using (var st = new System.IO.FileStream(
                fileName, System.IO.FileMode.Create))
            {
                for (int y = 0; y < wb.Height; y++)
                {
                    rowBytes.Clear();
                    rowBytes.Add(0); // rowBytes[0] is value(0/8)

                    byte color = 0;

                    byte lastColor = (byte)(wb.GetPixel(0, y) != 0 ? 128 : 0);

                    byte count = 0;
                    for (int x = 0; x < wb.Width; x++)
                    {
                        color = (byte)(wb.GetPixel(x, y) != 0 ? 128 : 0);

                        if (color == lastColor)
                        {
                            count++;
                            // A run longer than 127 is split: a full 127 chunk is emitted and
                            // counting restarts at 1 with the current pixel.
                            if (count > 127)
                            {
                                rowBytes.Add((byte)(lastColor | 127));
                                count = 1;
                            }
                        }
                        else
                        {
                            rowBytes.Add((byte)(lastColor | count));
                            count = 1;
                        }

                        lastColor = color;
                    }

                    // A trailing run of zero pixels is not written, because the end of the row
                    // implies it.
                    if (count != 0 && color != 0) // color != 0 jen v tomto případě !!!!!!!!!!!!!!!!
                    {
                        rowBytes.Add((byte)(color | count));
                    }

                    // odstranění bajtů na konci, které jsou 0:
                    int i;
                    // This also removes zero-pixel 127 chunks left at the end by splitting: a row
                    // of 200 zero pixels shrinks from 0, 127 to just 0. The Count > 1 test keeps
                    // the leading row byte.
                    for (i = rowBytes.Count - 1; rowBytes.Count > 1 && (rowBytes[i] & 128) == 0; i--)
                    {
                        rowBytes.RemoveAt(i);
                    }

                    // zapsání do souboru:
                    foreach (var rowByte in rowBytes)
                    {
                        st.WriteByte(rowByte);
                    }
                }
            }
        }
    }
}
