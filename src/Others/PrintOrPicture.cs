/*
 * Renders a WPF element into a bitmap, then either saves it to a file the user picks or places it
 * on the clipboard, as an image or as a PNG file given as a file drop. The low byte of EnumTarget
 * picks the destination and the higher bits pick the clipboard form. The folder last chosen in the
 * save dialog is kept in a static field and offered first in the next dialog.
 */
using System.Windows.Media.Imaging;

namespace EvtaDor.Others
{
    public class PrintOrPicture
    {
        private static string lastDir = string.Empty;
        

        /// <summary>
        /// Combine one destination with a clipboard form: ToClipboard | AsImage is 0x0102, and
        /// masking with ToMask leaves 0x02. When both forms are given, AsImage wins.
        /// </summary>
        public enum EnumTarget : uint
        { 
            ToFile      = 0x0001, ToClipboard = 0x0002,
            ToMask      = 0x00ff,

            // dva podparametry pri ToClipboard :
            AsImage     = 0x0100,
            AsFilePng   = 0x0200
        }

        public static void ElementToImage(EnumTarget param, System.Windows.FrameworkElement element, string fileName = null, double scale = 1)
        {
            // Pixel size is the element's ActualWidth and ActualHeight times scale, at 96 DPI, so
            // a 200 x 100 element at scale 2 gives a 400 x 200 bitmap.
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)(element.ActualWidth * scale), (int)(element.ActualHeight * scale), 96d, 96d, System.Windows.Media.PixelFormats.Default);
            // -----^^^^------^^^^^---- Parameters: X and Y resolution, 96 default.

            BitmapEncoder encoder = null;

            if ((param & EnumTarget.ToMask) == EnumTarget.ToFile)
            {
                // Here fileName is only the name suggested in the dialog; the file written is the
                // one the user picks.
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = "Obrazek";
                }
                var dialog = new Microsoft.Win32.SaveFileDialog();

                dialog.FileName = fileName;
                dialog.Filter = "Fromat 'Png' (.png - kompromis kvalita / velikost)|*.png|Fromat 'Jpg' (.jpg - minimální velikost)|*.jpg|Fromat 'Bmp' (.bmp - kvalitní ale velký)|*.bmp";
                dialog.AddExtension = true;
                dialog.InitialDirectory = lastDir;
                dialog.FilterIndex = 0;

                // Cancelling the dialog ends the call without rendering anything.
                if (dialog.ShowDialog() == false)
                {
                    return;
                }
                else
                {
                    lastDir = System.IO.Path.GetDirectoryName(dialog.FileName);

                    // FilterIndex counts from 1 in the order of the Filter string: 2 is JPEG, 3 is
                    // BMP, and anything else is PNG.
                    switch (dialog.FilterIndex)
                    {
                        case 2:
                            {
                                encoder = new JpegBitmapEncoder();
                                break;
                            }
                        case 3:
                            {
                                encoder = new BmpBitmapEncoder();
                                break;
                            }
                        default:
                            {
                                encoder = new PngBitmapEncoder();
                                break;
                            }
                    }
                }
                // Drawn through a VisualBrush in a scaled DrawingVisual, as on the clipboard path, so
                // the rendering fills the scaled bitmap.
                System.Windows.Media.DrawingVisual fileVisual = new System.Windows.Media.DrawingVisual { Transform = new System.Windows.Media.ScaleTransform(scale, scale) };
                using (System.Windows.Media.DrawingContext drawingContext = fileVisual.RenderOpen())
                    drawingContext.DrawRectangle(new System.Windows.Media.VisualBrush(element), null, new System.Windows.Rect(0, 0, (int)element.ActualWidth, (int)element.ActualHeight));
                bitmap.Render(fileVisual);
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (var st = System.IO.File.Open(dialog.FileName, System.IO.FileMode.Create))
                {
                    encoder.Save(st);
                }
            }

            if ((param & EnumTarget.ToMask) == EnumTarget.ToClipboard)
            {
                // The scale transform enlarges the unscaled rectangle painted with the element's
                // VisualBrush so that it fills the scaled bitmap.
                System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
                drawingVisual.Transform = new System.Windows.Media.ScaleTransform() { ScaleX = scale, ScaleY = scale };
                using (System.Windows.Media.DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    System.Windows.Media.VisualBrush vb = new System.Windows.Media.VisualBrush(element);
                    drawingContext.DrawRectangle(vb, null, new System.Windows.Rect(new System.Windows.Point(), new System.Windows.Size((int)element.ActualWidth, (int)element.ActualHeight)));
                }
                bitmap.Render(drawingVisual);
                if ((param & EnumTarget.AsImage) == EnumTarget.AsImage)
                {
                    System.Windows.Clipboard.SetImage(bitmap);
                    return;
                }
                else if ((param & EnumTarget.AsFilePng) == EnumTarget.AsFilePng)
                {
                    // For AsFilePng, fileName must be a path the process can write. The PNG is
                    // saved there, and that path is then put on the clipboard through
                    // Clipboard.StoreFile.
                    encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    using (var st = System.IO.File.Open(fileName, System.IO.FileMode.Create))
                    {
                        encoder.Save(st);
                    }

                    Clipboard.StoreFile(fileName);
                }
                return;
            }
        }
    }
}
