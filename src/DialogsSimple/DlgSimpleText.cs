/*
 * Shows a message or a yes/no question built entirely in code on a DlgSimpleEmpty. ShowDailog lays
 * out two rows: TextMain in a Viewbox that scales the wrapped text, then the chosen buttons. It
 * shows the window modally and leaves the clicked button in Result. Owner, TextDailog, TextMain
 * and Buttons are read when ShowDailog runs.
 */
using System.Windows;
using System.Windows.Controls;
using EvtaDor.Delegates;

namespace EvtaDor.DialogsSimple
{
    public class DlgSimpleText
    {
        public Window Owner { get; set; }
        public string TextDailog { get; set; }
        public string TextMain { get; set; }
        public EnumButtons Buttons { get; set; }
        /// <summary>
        /// Reset to None by each ShowDailog and stays None if the window closes without a button
        /// click.
        /// </summary>
        public EnumButtons Result { get; private set; } = EnumButtons.None;

        /// <summary>
        /// After a second ShowDailog this points to the new window, not to one fetched earlier.
        /// </summary>
        public Window DlgWindow => dlgSimpleEmpty;

        public enum EnumButtons
        {
            None = 0,
            Yes = 1,
            No = 2,
            /// <summary>
            /// Flag combination with value 3; ShowDailog tests each bit with HasFlag.
            /// </summary>
            YesNo = Yes | No
        }

        DlgSimpleEmpty dlgSimpleEmpty = new DlgSimpleEmpty();
        public void ShowDailog()
        {
            // A closed window cannot be shown again, so a later call builds a fresh one instead of
            // adding rows and children to the used one.
            if (dlgSimpleEmpty.GridBase.Children.Count > 0) dlgSimpleEmpty = new DlgSimpleEmpty();
            Result = EnumButtons.None;
            dlgSimpleEmpty.Owner = Owner;
            dlgSimpleEmpty.Width = 500;
            dlgSimpleEmpty.Height = 300;
            dlgSimpleEmpty.Title = TextDailog;
            // Star heights give the text about four fifths of the window and the buttons one
            // fifth.
            dlgSimpleEmpty.GridBase.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80, GridUnitType.Star) });
            dlgSimpleEmpty.GridBase.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Star) });

            Viewbox viewbox = new Viewbox { Child = new TextBlock { Text = TextMain, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5) } };
            dlgSimpleEmpty.GridBase.Children.Add(viewbox);
            Grid.SetRow(viewbox, 0);

            if (Buttons != EnumButtons.None)
            {
                Grid gridButtons = new Grid();
                // No is created first, so it sits left of Yes when both are shown.
                if (Buttons.HasFlag(EnumButtons.No))
                    CreateButton(gridButtons, 0, "Ne", () =>
                    {
                        Result = EnumButtons.No;
                        // Setting DialogResult ends ShowDialog; Result records which button it
                        // was.
                        dlgSimpleEmpty.DialogResult = true;
                        dlgSimpleEmpty.Close();
                    });

                if (Buttons.HasFlag(EnumButtons.Yes))
                    CreateButton(gridButtons, 1, "Ano", () =>
                    {
                        Result = EnumButtons.Yes;
                        dlgSimpleEmpty.DialogResult = true;
                        dlgSimpleEmpty.Close();
                    });

                dlgSimpleEmpty.GridBase.Children.Add(gridButtons);
                Grid.SetRow(gridButtons, 1);
            }

            dlgSimpleEmpty.ShowDialog();
        }

        /// <summary>
        /// Each call adds one equal star column, so two buttons split the width evenly. The caption
        /// is scaled by a Viewbox, and a null click does nothing.
        /// </summary>
        private void CreateButton(Grid grid, int pos, string text, DelegatesUniversal.DelegateUniversalVoidToVoid click)
        {
            Button button = new Button { Margin = new Thickness(3), Content = new Viewbox { Child = new TextBlock { Text = text, FontWeight = FontWeights.Bold, Margin = new Thickness(2) } } };
            button.Click += ((sender, e) => click?.Invoke());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            grid.Children.Add(button);
            Grid.SetColumn(button, pos);
        }
    }
}
