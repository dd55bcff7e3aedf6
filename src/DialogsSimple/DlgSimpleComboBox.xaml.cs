/*
 * Bare window whose content comes only from its XAML markup.
 */
using System.Windows;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleComboBox : Window
    {
        public DlgSimpleComboBox()
        {
            InitializeComponent();
        }
    }
}
