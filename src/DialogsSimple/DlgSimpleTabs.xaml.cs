/*
 * Tabbed dialog; callers add pages through Tabs. The OK and Cancel handlers store the choice in
 * DialogResult and then close the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleTabs : Window
    {
        public string TextHeader
        {
            set { Title = value; }
        }

        public TabControl Tabs => TabControlMain;

        private void OKButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Hides Window.DialogResult with a plain property, so setting it does not close the
        /// window. That is why both handlers call Close. It stays null when the window is closed
        /// any other way.
        /// </summary>
        public new bool? DialogResult
        {
            get; set;
        }

        public DlgSimpleTabs()
        {
            InitializeComponent();
        }
    }
}
