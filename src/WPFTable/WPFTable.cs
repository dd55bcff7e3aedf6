/*
 * Builds a simple WPF table from a [column, row] array of TableOneBlock. CreateEmptyTable makes
 * the array, SetTextsDefaultToAll and SetTexts fill in texts and header marks, and
 * CreateVisibleTable turns the array into bordered, scaling cells. Each block keeps its created
 * controls, so changing its Text afterwards updates the display.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using System.Xml.Serialization;

using EvtaDor.Graphics;

namespace EvtaDor.WPFTable
    {
    public class WPFTableMain
        {
        /// <summary>
        /// Title of the last table built with EnumCreateFlags.Header. Each such build replaces it,
        /// and it starts out showing "---".
        /// </summary>
        public static TextBlock Text { get; set; }
        /// <summary>
        /// Indexes are [column, row], as in every other method here.
        /// </summary>
        public static TableOneBlock[,] CreateEmptyTable(int col, int row)
            {
            TableOneBlock[,] table = new TableOneBlock[col, row];

            for (int r = 0; r < row; r++)
                {
                for (int c = 0; c < col; c++)
                    {
                    table[c, r] = new TableOneBlock();
                    }
                }

            return table;
            }
        public static void SetTextsDefaultToAll(TableOneBlock[,] table, string textDefault)
            {
            foreach (TableOneBlock item in table)
                {
                item.Text = textDefault;
                }
            }
        /// <summary>
        /// Writes the texts into consecutive cells starting at (col, row). The position steps right
        /// for Horizontal, down for Vertical, diagonally when both are set, and stays on one cell
        /// when neither is set. Example: Horizontal at (0,0) with three texts fills (0,0), (1,0)
        /// and (2,0). Going past the array edge throws IndexOutOfRangeException.
        /// </summary>
        public static void SetTexts(TableOneBlock[,] table, EnumTextsFlags dir, int col, int row, params string[] texts)
            {
            foreach (string text in texts)
                {
                table[col, row].Text = text;

                if (dir.HasFlag(EnumTextsFlags.Header))
                    {
                    table[col, row].TextFlags |= EnumTextsFlags.Header;
                    }

                if (dir.HasFlag(EnumTextsFlags.Horizontal))
                    {
                    col++;
                    }
                if (dir.HasFlag(EnumTextsFlags.Vertical))
                    {
                    row++;
                    }
                }
            } 
        /// <summary>
        /// Every row gets the same star height, and columns default to one star each, so all cells
        /// are the same size. Each cell's Viewbox scales its text to fit.
        /// </summary>
        public static Border CreateVisibleTable(TableOneBlock[,] table, EnumCreateFlags flags = EnumCreateFlags.None)
            {
            Grid gridCells = new Grid();
            for (int i = 0; i < table.GetLength(0); i++)
                gridCells.ColumnDefinitions.Add(new ColumnDefinition());
            for (int i = 0; i < table.GetLength(1); i++)
                gridCells.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star) });

            for (int row = 0; row < table.GetLength(1); row++)
                {
                for (int col = 0; col < table.GetLength(0); col++)
                    {
                    TableOneBlock tableOne = table[col, row];

                    // A null entry leaves its grid slot empty.
                    if (tableOne != null)
                        {
                        // Storing the new controls in the block lets the Text setter update the
                        // shown cell; building again rebinds the block to the new controls.
                        tableOne.textBlock = new TextBlock()
                            {
                            Text = tableOne.Text
                            };
                        tableOne.border = new Border()
                            {
                            BorderThickness = new Thickness(tableOne.TextFlags.HasFlag(EnumTextsFlags.Header) ? 2 : 1),
                            BorderBrush = EvtaDor.Graphics.Brushes.GetSolidColorBrush(Colors.Black),
                            Child = new Viewbox()
                                {
                                Child = tableOne.textBlock
                                }
                            };
                        gridCells.Children.Add(tableOne.border);
                        Grid.SetColumn(tableOne.border, col);
                        Grid.SetRow(tableOne.border, row);
                        }
                    }
                }

            Grid gridOuter = new Grid();
            if (flags.HasFlag(EnumCreateFlags.Header))
                {
                // Star heights of 10 and 90 give the title a tenth of the height and the cells the
                // rest.
                gridOuter.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(10, GridUnitType.Star) });   // pro vysku headeru
                gridOuter.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(90, GridUnitType.Star) });   // pro vysku tabulky

                Text = new TextBlock() { Text = "---", FontWeight = FontWeights.Bold };
                Viewbox viewbox = new Viewbox() { Child = Text, Margin = new Thickness(+10, +5, +10, +5) };
                gridOuter.Children.Add(viewbox);
                Grid.SetRow(viewbox, 0);

                gridOuter.Children.Add(gridCells);
                Grid.SetRow(gridCells, 1);
                }
            else
                {
                gridOuter.Children.Add(gridCells);
                }

            return new Border() { Child = gridOuter, BorderThickness = new Thickness(4), BorderBrush = EvtaDor.Graphics.Brushes.GetSolidColorBrush(Colors.Black) };
            }

        #region Enums

        [Flags]
        public enum EnumCreateFlags
            {
            None = 0,
            Header = 1,
            }
        /// <summary>
        /// The values are separate bits, so a direction and Header can be combined, for example
        /// Horizontal | Header = 6.
        /// </summary>
        public enum EnumTextsFlags
            {
            None = 0,
            Vertical = 1,
            Horizontal = 2,
            Header = 4,
            }

        #endregion
        }

    public class TableOneBlock
        {
        public string Text
            {
            get { return text; }
            // Writes through to the displayed TextBlock once CreateVisibleTable has made one;
            // before that, only the stored text changes.
            set
                {
                text = value;
                if (textBlock != null)
                    textBlock.Text = text;
                }
            }
        public WPFTableMain.EnumTextsFlags TextFlags { get; set; }
        private string text = string.Empty;
        public Border border;
        public TextBlock textBlock;
        }

    }
