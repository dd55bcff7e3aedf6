/*
 * Window whose main grid callers fill. Header is a write-only shortcut that sets the window title.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleGrid : Window
    {
        public string Header
        {
            set { Title = value; }
        }

        public Grid GridMain => gMain;

        public DlgSimpleGrid()
        {
            InitializeComponent();
        }
    }
}
