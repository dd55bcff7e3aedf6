/*
 * Hosts a grid bound to a caller's collection of graph items. Init sets the grid's source, and
 * closing only hides the window so the same instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace EvtaDor.Graph
    {
    /// <summary>
    /// Interaction logic for DlgShowSettings.xaml
    /// </summary>
    public partial class DlgShowSet : Window
        {
        public DlgShowSet()
            {
            InitializeComponent();
            }

        private void WindowOnLoaded(object sender, RoutedEventArgs e)
            {
            grid.AutoGenerateColumns = false;
            grid.CanUserAddRows = false;
            }

        public void Init(ObservableCollection<UtilsSimpleGraphItem> items)
            {
            grid.ItemsSource = items;
            }

        private void WindowOnClosing(object sender, CancelEventArgs e)
            {
            this.Visibility = Visibility.Collapsed;
            EvtaDor.Graph.UtilsSimpleGraph.dlgShowSetVisible = false;
            // Cancelling the close keeps the window object alive, and the static flag in
            // UtilsSimpleGraph is cleared so it knows the dialog is no longer shown.
            e.Cancel = true;
            }
        }
    }
