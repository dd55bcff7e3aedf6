/*
 * Keeps a WPF Color for setup files, serialized as one unsigned integer Value attribute that
 * GraphicsUtils01 converts to and from the Color. Color and Brush are skipped by the serializer.
 * The default is RGB 255, 80, 80.
 */
using System;
using System.Xml.Serialization;

using System.Windows.Media;
using EvtaDor.Graphics;


namespace EvtaDor.Setup
{
	/// <summary>
	/// Universal class for store System.Windows.Media.Color for Setup purposes
	/// </summary>
	[XmlRoot("Color")]
	public class SetupColor
	{
		// ****************************************

		[XmlAttribute("Value")]
		public UInt32 Value {
			get {
				return GraphicsUtils01.MediaColorToUInt32(Color);
			}
			set {
				Color = GraphicsUtils01.UInt32ToMediaColor(value);
			}
		}

		[XmlIgnore]
		public Brush Brush {
			get {
				return EvtaDor.Graphics.Brushes.GetSolidColorBrush(Color);
			}
		}

		[XmlIgnore]
		public System.Windows.Media.Color Color { get; set; } = System.Windows.Media.Color.FromRgb(255, 80, 80);     // Red

		public void CopyTo(SetupColor setupColor)
		{
			// Copies through Value, so the target gets the same packed integer the XML would hold.
			setupColor.Value = Value;	
		}
	}
}
