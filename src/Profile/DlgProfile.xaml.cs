/*
 * Profile selection dialog whose buttons pass each action to the ProfileUtils01 in profileUtils,
 * which the caller must assign before showing it. A DialogResult of true makes the caller read the
 * chosen profile; false ends the dialog with nothing selected.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.IO;

namespace EvtaDor.Profile
    {
    /// <summary>
    /// Interaction logic for DlgProfile.xaml
    /// </summary>
    public partial class DlgProfile : Window
        {
        public DlgProfile()
            {
            InitializeComponent();
            }

        /// <summary>
        /// Set by ProfileUtils01.Select; every button handler calls through it, so it must not be
        /// null while the window is shown.
        /// </summary>
        public ProfileUtils01 profileUtils;

        #region Controls Events

        private void WindowOnLoaded(object sender, RoutedEventArgs e)
            {
            cbNewType.ItemsSource = new string[] { ProfileUtils01.profileNewTyepA, ProfileUtils01.profileNewTyepB };
            cbNewType.SelectedIndex = 0;
            }

        private void ButtonSelectOnClick(object sender, RoutedEventArgs e)
            {
            // True closes the modal dialog and makes Select store the selected profile's name as
            // the last used one.
            this.DialogResult = true;
            }
        private void ButtonCreateOnClick(object sender, RoutedEventArgs e)
            {
            profileUtils.Create((string)cbNewType.SelectedItem, tbNewName.Text, tbNewNote.Text);

            // The form is cleared even when Create rejected the name and returned early.
            cbNewEnable.IsChecked = false;
            cbNewType.SelectedIndex = 0;
            tbNewName.Text = tbNewNote.Text = string.Empty;
            }
        private void ButtonRemoveOnClick(object sender, RoutedEventArgs e)
            {
            profileUtils.Remove();

            cbRemoveEnable.IsChecked = false;
            }

        private void ProfilesSettingsOnChanged(object sender, RoutedEventArgs e)
            {
            // Enabled only while either checkbox differs from the stored setup, as
            // ButtonSettngSaveEnable compares them.
            bSetttingSave.IsEnabled = profileUtils.ButtonSettngSaveEnable();
            }
        private void ButtonSetttingSaveOnClick(object sender, RoutedEventArgs e)
            {
            this.DialogResult = false;
            // SaveSettings, called with its default argument, restarts the application after
            // saving.
            profileUtils.SaveSettings();
            }

        private void BorderMoveOnMouseDown(object sender, MouseButtonEventArgs e)
            {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
            }
        private void BorderCloseOnMouseDown(object sender, MouseButtonEventArgs e)
            {
            DialogResult = false;
            SystemCommands.CloseWindow(this);
            }

        #endregion
        }
    }
