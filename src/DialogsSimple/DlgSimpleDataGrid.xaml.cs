/*
 * Window that exposes its XAML data grid through DG, so callers fill columns and rows themselves.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleDataGrid : Window
    {
        public System.Windows.Controls.DataGrid DG => dgData;

        public DlgSimpleDataGrid()
        {
            InitializeComponent();
        }
    }
}
