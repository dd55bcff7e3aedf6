/*
 * Converts between a WPF Color and one packed ARGB number, and wraps a Color in a SolidColorBrush.
 */
using System;
using System.Windows.Media;

namespace EvtaDor.Graphics
{
    public class GraphicsUtils01
    {
        // Barva jako ARGB číslo
        public static UInt32 MediaColorToUInt32(Color color)
        {
            // Alpha goes to the top byte and blue to the bottom; for example, A=0x80, R=0xFF, G=0,
            // B=0 gives 0x80FF0000.
            return ((UInt32)color.A << 24) | ((UInt32)color.R << 16) | ((UInt32)color.G << 8) | color.B;
        }

        // ARGB číslo jako barva
        public static Color UInt32ToMediaColor(UInt32 value)
        {
            // Each byte cast keeps only the low 8 bits of the shifted value, which reverses the
            // packing above exactly.
            return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }
    }

    public class Brushes
    {
        public static SolidColorBrush GetSolidColorBrush(Color color)
        {
            return new SolidColorBrush(color);
        }
    }
}
