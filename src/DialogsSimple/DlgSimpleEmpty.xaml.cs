/*
 * Empty window whose root grid is exposed as GridBase, so callers such as DlgSimpleText build the
 * content in code.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleEmpty : Window
    {
        public System.Windows.Controls.Grid GridBase => GridBase01;

        public DlgSimpleEmpty()
        {
            InitializeComponent();
        }
    }
}
