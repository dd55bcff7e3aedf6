/*
 * Stores a WPF window's position and size as integer XML attributes, so they can be saved with
 * setup data and restored later. GetValues captures the window, TestToScreen clears a record that
 * falls outside the screen, and SetValues applies it. A cleared record has zero size and leaves
 * the window unchanged.
 */
using System.Xml.Serialization;
using System.Windows;

namespace EvtaDor.Setup
{
	/// <summary>
	/// Position of the WPF window normalizes for use in Setups.
	/// 
	/// </summary>
	[XmlRoot("DialogPosition")]
	public class DialogPositionWPF
	{
		// ============================================================
		[XmlAttribute("PosX")]
		public int posX;

		[XmlAttribute("PosY")]
		public int posY;

		[XmlAttribute("SizeX")]
		public int sizeX;

		[XmlAttribute("SizeY")]
		public int sizeY;

		//======================
		public void SetValues(Window window)
		{
			if (window == null) return;

			// A zero size marks a record never captured or cleared by TestToScreen, so the window
			// keeps its own placement.
			if (sizeX != 0 && sizeY != 0)
			{
				window.Left = posX;
				window.Top = posY;
				window.Width = sizeX;
				window.Height = sizeY;
			}
		}
		//======================
		public void GetValues(Window window)
		{
			if (window == null) return;

			// Left, Top and the actual sizes are doubles and are truncated to whole pixels.
			posX = (int)window.Left;
			posY = (int)window.Top;
			sizeX = (int)window.ActualWidth;
			sizeY = (int)window.ActualHeight;
		}

		//======================
		public void TestToScreen(int maxX, int maxY)
		{
			// Example: posX 1800 with sizeX 300 on maxX 1920 ends at 2100, so all four values are
			// zeroed.
			if (posX < 0 || posX + sizeX > maxX || posY < 0 || posY + sizeY > maxY) posX = posY = sizeX = sizeY = 0;
		}

		//==============================
		public bool IsTheSame(Window window)
		{
			return posX == window.Left && posY == window.Top && sizeX == window.ActualWidth && sizeY == window.ActualHeight;
		}

        //====================
        public bool IsValid {
			get {
				return sizeX > 50 && sizeY > 50;
			}
		}
	}
}
