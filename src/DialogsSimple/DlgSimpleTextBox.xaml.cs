/*
 * Modal text-input dialog. The properties map the title, the prompt, the edited text and the
 * button captions onto XAML controls. OK and Cancel set DialogResult, which closes the window and
 * makes ShowDialog return true or false. The edit box takes focus on load and after each resize,
 * which also resizes its font.
 */
using System.Windows;
using System.Windows.Controls;
using EvtaDor.AppWPF;

namespace EvtaDor.DialogsSimple
{
    public partial class DlgSimpleTextBox : Window
    {
        public string TextTitle
        {
            get => Title;
            set => Title = value;
        }

        public string TextInfo
        {
            get => Label.Text;
            set => Label.Text = value;
        }

        public string TextEdit
        {
            get => Text.Text;
            set => Text.Text = value;
        }

        public string TextButtonCancel
        {
            get => buttonCancel.Text;
            set => buttonCancel.Text = value;
        }

        public string TextButtonOK
        {
            get => buttonOK.Text;
            set => buttonOK.Text = value;
        }

        public DlgSimpleTextBox()
        {
            InitializeComponent();
        }

        private void ButtonCancelOnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, which therefore must be opened with
            // ShowDialog; on a window opened with Show the assignment throws.
            DialogResult = false;
        }

        private void ButtonOKOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            Text.Focus();
        }

        private void WindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The size comes from Text01.FindFont for the edit box's current pixel size.
            System.Drawing.Font f = Text01.FindFont("AAA", (int)Text.ActualWidth, (int)Text.ActualHeight);

            // Enlarged by a tenth: a returned size of 20 gives 22.
            Text.FontSize = f.Size * 1.1f;
            Text.Focus();
        }
    }
}
