/*
 * Renders a WPF element to a PNG bitmap at a chosen scale and puts the result on the clipboard,
 * into a file picked in a save dialog, or both. ElementToImage temporarily replaces the element's
 * layout transform and alignment so it draws from the origin at the new size, then restores them.
 * LastDir carries the dialog's folder from one save to the next.
 */
using Microsoft.Win32;

using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EvtaDor.Windows
    {
    public class PrintFileClipboard
        {
        public static string LastDir { get; set; } = string.Empty;


        /// <summary>
        /// The low byte selects targets (file, clipboard or both), and ToMask isolates it; AsImage
        /// is a separate bit that allows a rendered image to go onto the clipboard.
        /// </summary>
        public enum EnumTarget : uint
            {
            ToFile = 0x01,
            ToClipboard = 0x02,
            ToMask = 0xFF,

            AsImage = 0x100,
            AsFilePng = 0x200,
            }


        /// <summary>
        /// With ToFile the caller's scale is replaced by the dialog choice: on-screen size or fixed
        /// widths of 800, 640 and 320 pixels. Cancelling the dialog returns before the element is
        /// touched. Without ToFile the scale argument is used as given.
        /// </summary>
        public static void ElementToImage(FrameworkElement element, EnumTarget param, double scale = 1.0, string fileName = null)
            {

            double elementWidth = element.ActualWidth;
            double elementHeight = element.ActualHeight;
            SaveFileDialog sfd = null;

            if ((param & EnumTarget.ToFile) == EnumTarget.ToFile)
                {
                if (string.IsNullOrWhiteSpace(fileName))
                    fileName = "Obrazek";
                sfd = new SaveFileDialog();
                sfd.FileName = fileName;
                StringBuilder sb = new StringBuilder();
                sb.Append("Format 'Png' (velikost: ").Append((int)elementWidth).Append("x").Append((int)elementHeight).Append(" bodu, prima kopie obrazovky / zobrazeni)|*.png");

                // Each option keeps the aspect ratio; for a 1000x500 element, 800/1000 gives 0.8
                // and the listed height is 400.
                scale = 800.0 / elementWidth;
                sb.Append("|Format 'Png' (velikost: ").Append(800).Append("x").Append((int)(elementHeight * scale)).Append(" bodu)|*.png");
                scale = 640.0 / elementWidth;
                sb.Append("|Format 'Png' (velikost: ").Append(640).Append("x").Append((int)(elementHeight * scale)).Append(" bodu)|*.png");
                scale = 320.0 / elementWidth;
                sb.Append("|Format 'Png' (velikost: ").Append(320).Append("x").Append((int)(elementHeight * scale)).Append(" bodu)|*.png");
                sfd.Filter = sb.ToString();
                sfd.AddExtension = true;
                sfd.InitialDirectory = LastDir;
                sfd.FilterIndex = 0;

                if (sfd.ShowDialog() == false)
                    return;
                else
                    LastDir = Path.GetDirectoryName(sfd.FileName);

                scale = 1.0;
                // FilterIndex counts from 1, so case 1 is the unscaled option, and any value not
                // listed leaves scale at 1.0.
                switch (sfd.FilterIndex)
                    {
                    case 1:
                        break;
                    case 2:
                        scale = 800.0 / elementWidth;
                        break;
                    case 3:
                        scale = 640.0 / elementWidth;
                        break;
                    case 4:
                        scale = 320.0 / elementWidth;
                        break;
                    }
                }

            // The element is scaled and pinned top-left so the whole scaled element falls inside a
            // bitmap starting at 0,0; UpdateLayout applies this before Render.
            Transform layoutTransform = element.LayoutTransform;
            HorizontalAlignment horizontalAlignment = element.HorizontalAlignment;
            VerticalAlignment verticalAlignment = element.VerticalAlignment;
            element.LayoutTransform = new ScaleTransform(scale, scale);
            element.HorizontalAlignment = HorizontalAlignment.Left;
            element.VerticalAlignment = VerticalAlignment.Top;
            element.UpdateLayout();

            // Size is the original actual size times scale, truncated to whole pixels; for
            // example, 1000x500 at 0.64 gives 640x320, at 96 dpi so one pixel is one layout unit.
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)(elementWidth * scale), (int)(elementHeight * scale), 96d, 96d, PixelFormats.Default);
            renderTarget.Render(element);

            // The image goes on the clipboard only when the target bits are exactly ToClipboard
            // and AsImage is set; with both targets, the saved file's path is stored on the
            // clipboard instead.
            if ((param & EnumTarget.ToMask) == EnumTarget.ToClipboard && (param & EnumTarget.AsImage) == EnumTarget.AsImage)
                Clipboard.SetImage(renderTarget);

            if ((param & EnumTarget.ToFile) == EnumTarget.ToFile)
                {
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderTarget));

                // FileMode.Create overwrites an existing file of that name.
                using (Stream os = File.Open(sfd.FileName, FileMode.Create))
                    {
                    encoder.Save(os);
                    }

                if ((param & EnumTarget.ToClipboard) == EnumTarget.ToClipboard)
                    {
                    Others.Clipboard.StoreFile(sfd.FileName);
                    }
                }


            // Restores the saved transform and alignments and lays the element out again at its
            // on-screen size.
            element.LayoutTransform = layoutTransform;
            element.HorizontalAlignment = horizontalAlignment;
            element.VerticalAlignment = verticalAlignment;
            element.UpdateLayout();
            }
        }
    }
