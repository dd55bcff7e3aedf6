/*
 * WPF control that lets the user enter a target area, location, ident and password. It writes
 * these into the shared InfoUserStatic.Info and runs activation or deactivation through
 * AppActivationUtils. After loading and after each button action, OutText redraws every label and
 * enables or disables the inputs according to the current activation state. The option lists come
 * from '|'-separated strings in InfoAppStatic.Info.Ext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvtaDor.Infos;
using EvtaDor.Controls;
using EvtaDor.Graphics;

namespace EvtaDor.Security
{
    /// <summary>
    /// Interaction logic for UCAppActivation.xaml
    /// </summary>
    public partial class UCAppActivation : UserControl
    {
        public UCAppActivation()
        {
            InitializeComponent();
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Split needs non-null TargetArea and TargetLocation, so the app info must be filled
            // in before the control loads.
            cbTargetArea.ItemsSource = InfoAppStatic.Info.Ext.TargetArea.Split('|');
            cbTargetLocation.ItemsSource = InfoAppStatic.Info.Ext.TargetLocation.Split('|');

            // A stored user value takes precedence; otherwise the first list entry is selected.
            if (!string.IsNullOrWhiteSpace(InfoUserStatic.Info.TargetArea))
                cbTargetArea.Text = InfoUserStatic.Info.TargetArea;
            else
                cbTargetArea.SelectedIndex = 0;

            if (!string.IsNullOrWhiteSpace(InfoUserStatic.Info.TargetLocation))
                cbTargetLocation.Text = InfoUserStatic.Info.TargetLocation;
            else
                cbTargetLocation.SelectedIndex = 0;

            if (!string.IsNullOrWhiteSpace(InfoUserStatic.Info.Ident))
                tbUserIdent.Text = InfoUserStatic.Info.Ident;
            else
                tbUserIdent.Text = "0101000011";

            // The password box starts empty; OutText refills it only when activation is already
            // done.
            tbUserPsw.Text = string.Empty;

            OutText();
        }

        private async void OnActiveClick(object sender, RoutedEventArgs e)
        {
            // Reset comes first so that results of an earlier attempt don't mix with the new one;
            // ident, area and location are then overwritten from the inputs.
            InfoUserStatic.Info.Reset();

            InfoUserStatic.Info.TargetArea = cbTargetArea.Text;
            InfoUserStatic.Info.TargetLocation = cbTargetLocation.Text;
            InfoUserStatic.Info.Ident = tbUserIdent.Text;
            InfoUserStatic.Info.Psw = tbUserPsw.Text;
                                  
            // OutText runs after the await resumes on the UI thread, so it shows the finished
            // state.
            await AppActivationUtils.Activate();            
            OutText();
        }

        private void OnDeActiveClick(object sender, RoutedEventArgs e)
        {
            AppActivationUtils.DeActivate();
            OutText();
        }

        private void OutText()
        {
            // The stored password is shown only in the DoneActive state, so a failed attempt
            // clears the box.
            tbUserPsw.Text = AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive ? InfoUserStatic.Info.Psw : string.Empty;

            DescriptionAttribute descState = AttributesUtils.GetDescriptionAttribute(AppActivationUtils.ActivationState);
            lActivationStatus.Content = descState.Name;

            // DoneActive shows "(OK)", CheckUser shows the user error from the ident and password
            // check, and any other state shows the activation error.
            if (AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive)
                lActivationError.Content = "(OK)";
            else if (AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.CheckUser)
            {
                DescriptionAttribute descErr = AttributesUtils.GetDescriptionAttribute(InfoUserStatic.Info.UserError);
                lActivationError.Content = "Uživatel: " + descErr.Name;
            }
            else
            {
                DescriptionAttribute descErr = AttributesUtils.GetDescriptionAttribute(AppActivationUtils.ActivationError);
                lActivationError.Content = "Chyba: " + descErr.Name;
            }

            lActivationStatus.Foreground = EvtaDor.Graphics.Brushes.GetSolidColorBrush(AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive ? Colors.Green : Colors.Red);
            lUserTypeInfo.Content = AttributesUtils.GetDescriptionAttribute(InfoUserStatic.Info.UserType).Name;
            lTimeValidInfo.Content = InfoUserStatic.Info.TimeValid.HasValue ? InfoUserStatic.Info.TimeValid.Value.ToString("dd'(den) 'MM'(měsíc)' yyyy'(rok)'") : "(Neomezeno)";
            lExtraTasksInfo.Content = UserIdentAndPsw.GetFrendlyStringGromGroups(InfoUserStatic.Info.ExtraGroups);
            lExpermTasksInfo.Content = UserIdentAndPsw.GetFrendlyStringGromGroups(InfoUserStatic.Info.ExpermGroups);
            lAppTypeInfo.Content = !string.IsNullOrWhiteSpace(InfoAppStatic.Info.AddTypeInfo) ? InfoAppStatic.Info.AddTypeInfo : "(Neuvedeno)";
            // The inputs and Activate are enabled only when activation is not done, and Deactivate
            // only when it is, so only one of the two buttons is usable at a time.
            cbTargetArea.IsEnabled = cbTargetLocation.IsEnabled = tbUserIdent.IsEnabled = tbUserPsw.IsEnabled = bActivate.IsEnabled = AppActivationUtils.ActivationState != AppActivationUtils.EnumActivationState.DoneActive;
            bDeActivate.IsEnabled = AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive;
        }
    }

}
