/*
 * Records a window's position, size and monitor index for setup XML, and restores them with a
 * fallback when the stored rectangle no longer fits. GetValues reads the window and finds which
 * entry of Screen.AllScreens holds its handle. SetValues can first call TestToScreen, which checks
 * the rectangle against that monitor's working area. If it does not fit, it is replaced with a
 * centred default of one half, two thirds or three quarters of that area.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace EvtaDor.Setup
{
	/// <summary>
	/// Setup positions of the Dlg of frm
	/// </summary>
	[XmlRoot("DlgPosition")]
	public class SetupDialogPosition
	{
		[XmlAttribute("PosX")]
		public int posX;

		[XmlAttribute("PosY")]
		public int posY;

		[XmlAttribute("SizeX")]
		public int sizeX;

		[XmlAttribute("SizeY")]
		public int sizeY;

		/// <summary>
		/// Index into Screen.AllScreens; TestToScreen falls back to 0 when fewer monitors exist
		/// than when it was saved.
		/// </summary>
		[XmlAttribute("Monitor")]
		public int monitor;

		//========================================================
		public enum EnumDefSize { ScreenOneHalf, ScreenTwoThrids, ScreenTreeFourths };
		//========================================================

		#region Methods

		//========================================================
		public void SetValues(Window window, bool fitToScreen = true, EnumDefSize defSize = EnumDefSize.ScreenOneHalf)
		{
			if (window == null) return;

			if (fitToScreen)
			{
				// Without fitting, the stored values are applied as they are, zeros included.
				TestToScreen(defSize);
			}

			window.Left = posX;
			window.Top = posY;
			window.Width = sizeX;
			window.Height = sizeY;

		}
		//============================
		public void GetValues(Window window)
		{
			if (window == null) return;

			posX = (int)window.Left;
			posY = (int)window.Top;
			sizeX = (int)window.ActualWidth;
			sizeY = (int)window.ActualHeight;


			Screen windowScreen = Screen.FromHandle(new WindowInteropHelper(window).Handle);
			Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;

			// Stays 0 when the window's screen matches no entry of AllScreens.
			monitor = 0; // Default main

			for (int i = 0; i < allScreens.Length; i++)
			{
				if (allScreens[i].Equals(windowScreen))
				{
					monitor = i;
					return;
				}
			}
		}

		// Test if it is valid according to the Actual Screen
		//======================
		public void TestToScreen(EnumDefSize defSize = EnumDefSize.ScreenOneHalf)
		{
			Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;

			if (monitor > allScreens.Length - 1) monitor = 0;

			
			// Test
			System.Drawing.Rectangle r = allScreens[monitor].WorkingArea;

			// Fails when the rectangle leaves the working area on any side or either size is below
			// 50 pixels.
			if (posX < r.Left || posX + sizeX > r.Right || posY < r.Top || posY + sizeY > r.Bottom || sizeX < 50 || sizeY < 50)
			{
				switch (defSize)
				{
					case EnumDefSize.ScreenOneHalf:
						// Example: a 1920 by 1040 working area at 0,0 gives position 480, 260 and
						// size 960 by 520, centring the window.
						posX = (int)(r.Left + 0.25f * r.Width);
						posY = (int)(r.Top + 0.25f * r.Height);
						sizeX = (int)(0.5f * r.Width);
						sizeY = (int)(0.5f * r.Height);
						break;

					case EnumDefSize.ScreenTwoThrids:
						// With a width of 1920 this gives posX 320 and sizeX 1280, leaving one
						// sixth on each side.
						posX = (int)(r.Left + 0.16666667f * r.Width);
						posY = (int)(r.Top + 0.16666667f * r.Height);
						sizeX = (int)(0.6666667f * r.Width);
						sizeY = (int)(0.6666667f * r.Height);
						break;

					case EnumDefSize.ScreenTreeFourths:
						posX = (int)(r.Left + 0.125f * r.Width);
						posY = (int)(r.Top + 0.125f * r.Height);
						sizeX = (int)(0.75f * r.Width);
						sizeY = (int)(0.75f * r.Height);
						break;
				}
			}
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

		//======================
		public void Reset()
		{
			// The monitor index is kept, so a later TestToScreen builds its default on the same
			// monitor.
			posX = posY = sizeX = sizeY = 0;
		}



		#endregion
	}
}
