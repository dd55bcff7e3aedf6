/*
 * Saves and restores the height of the grid row directly above the row holding a GridSplitter, so
 * a user's splitter position survives restarts.
 */
using System.Xml.Serialization;

namespace EvtaDor.Setup
{
	[XmlRoot("GridSplitter")]
	public class SetupGridSplitter
	{
		[XmlAttribute("Value")]
		public int value;

		//=========================
		public void GetValue(System.Windows.Controls.Grid grid, System.Windows.Controls.GridSplitter gridSplitter)
		{
			try
			{
				int row = System.Windows.Controls.Grid.GetRow(gridSplitter);
				// A splitter in row 0 indexes row -1 and throws, which stores 0.
				value = (int)grid.RowDefinitions[row - 1].Height.Value;
			}
			catch
			{
				value = 0;
			}
		}
		//=========================
		public void SetValue( System.Windows.Controls.Grid grid, System.Windows.Controls.GridSplitter gridSplitter, int valueMin = 50)
		{
			// The clamp is stored, so value itself is raised to at least valueMin, 50 by default.
			if (value < valueMin) value = valueMin;

			try
			{
				int row = System.Windows.Controls.Grid.GetRow(gridSplitter);
				grid.RowDefinitions[row - 1].Height = new System.Windows.GridLength(value);
			}
			catch
			{
				// Do nothing
			}
		}
	}
}
