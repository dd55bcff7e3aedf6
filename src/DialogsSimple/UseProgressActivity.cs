using System;
using System.Windows;

namespace EvtaDor
{
    namespace DialogsSimple
    {
        /// <summary>
        /// Pro pouziti dlouhe operace. Nelze k tomu pouzit IUseProgress, ktera pocita s operacemi mensimi jak 1 sekunda.
        /// Zobrazime dialog, ten bezi v threadu. 
        /// Je tam tlacitko stop a progress ukazuje spotrebovany cas.
        /// </summary>
        public class UseProgressActivity : IUseProgressActivity
        {
            /// <summary>
            /// The dialog is created with the object, so the constructor can set owner, title and
            /// limits before Start; Stop and Close set it to null and Items or Start create a fresh
            /// one through newDialog.
            /// </summary>
            DlgProgressActivity dlgProgressActivity = new DlgProgressActivity();
            /// <summary>
            /// Builds a dialog set up as the constructor sets up the first one.
            /// </summary>
            readonly Func<DlgProgressActivity> newDialog;
            /// <summary>
            /// Reset only by Start when not already running, so a Start after Hide restarts the
            /// clock while a repeated Start keeps it.
            /// </summary>
            DateTime dateTimeStart = DateTime.Now;
            uint items = 0;
            bool running = false;

            /// <summary>
            /// Inicializuj dialog
            /// </summary>
            /// <param name="owner">Vlastnik</param>
            /// <param name="textHeader"></param>
            /// <param name="textLabel"></param>
            /// <param name="stopEnable">True - povol tlacitko Stop</param>
            public UseProgressActivity(Window owner, string textHeader, string textLabel, bool stopEnable)
            {
                if (owner != null) dlgProgressActivity.Owner = owner;
                dlgProgressActivity.Title = textHeader;
                dlgProgressActivity.LabelName = textLabel;
                dlgProgressActivity.ProgressStateMin = 0;
                dlgProgressActivity.ProgressStateMax = 0;
                dlgProgressActivity.StopEnable = stopEnable;
                dlgProgressActivity.Topmost = true;
                newDialog = () => new UseProgressActivity(owner, textHeader, textLabel, stopEnable).dlgProgressActivity;
            }

            /// <summary>
            /// Pocet iterovanych polozek
            /// </summary>
            /// <param name="items"></param>
            public void Items(uint items)
            {
                if (dlgProgressActivity == null) dlgProgressActivity = newDialog();
                // A zero count means the total is unknown: the labels then show only the item
                // number and elapsed time.
                this.items = dlgProgressActivity.ProgressStateMax = items;
            }


            /// <summary>
            /// Zobraz dialog
            /// </summary>
            public void Start()
            {
                // Start may be called again while running without losing the elapsed time already
                // measured.
                if (!running) dateTimeStart = DateTime.Now;
                running = true;
                if (dlgProgressActivity == null)
                    dlgProgressActivity = newDialog();
                dlgProgressActivity.Show();
            }

            /// <summary>
            /// Uzavri dialog
            /// </summary>
            public void Stop()
            {
                // A closed window cannot be shown again, so like Close this drops it and a following
                // Start builds a new one.
                dlgProgressActivity?.Close();
                dlgProgressActivity = null;
                running = false;
           }

           

            /// <summary>
            /// True - uzivatel stiskl STOP
            /// </summary>
            public Boolean StopSignal
            {
                get
                {
                    return dlgProgressActivity?.StopSignal == true;
                }
            }

            /// <summary>
            /// Schovej dialog. Neuzavira.
            /// </summary>
            public void Hide()
            {
                dlgProgressActivity?.Hide();
                running = false;
            }

            public void Close()
            {
                dlgProgressActivity?.Close();
                // Setting null lets Items or Start build a new dialog; until then StopSignal is
                // false, Hide, Stop and Close do nothing and ItemActual only returns true.
                dlgProgressActivity = null;
                running = false;
            }


            /// <summary>
            /// Nastav aktualni polozku. Vrati true, uzivatel neprerusil.
            /// </summary>
            /// <param name="item"></param>
            /// <returns></returns>
            public bool ItemActual(uint item)
            {
                if (dlgProgressActivity == null) return true;
                dlgProgressActivity.ProgressStateAktual = item;
                if (items != 0)
                    dlgProgressActivity.LabelState = "Polozka: " + item.ToString() + " z " + items + "     " + ((float)item / items * 100).ToString("F2") + " %";
                else
                    dlgProgressActivity.LabelState = "Polozka: " + item.ToString();
                try
                {
                    TimeSpan actualTime = DateTime.Now - dateTimeStart;
                    // Estimate is elapsed / item * items, e.g. 30 s after item 10 of 40 gives 120
                    // s in total; with item 0 the division yields infinity or NaN, FromSeconds
                    // throws and the catch shows placeholders.
                    TimeSpan sumTime = TimeSpan.FromSeconds(actualTime.TotalSeconds / item * items);

                    if (items != 0)
                        dlgProgressActivity.LabelTime = "Cas " + EvtaDor.Time.TimeUtil01.TimeSpanToString(actualTime, Time.TimeUtil01.EnumTimeSpanFormat.MMmSSs) + " z " + EvtaDor.Time.TimeUtil01.TimeSpanToString(sumTime, Time.TimeUtil01.EnumTimeSpanFormat.MMmSSs);
                    else
                        dlgProgressActivity.LabelTime = "Cas " + EvtaDor.Time.TimeUtil01.TimeSpanToString(actualTime, Time.TimeUtil01.EnumTimeSpanFormat.MMmSSs);
                }
                catch
                {
                    dlgProgressActivity.LabelTime = "Cas " + "... z ... ";
                }

                // Pumps the message queue so the dialog repaints and the Stop button click is seen
                // during a loop on the UI thread.
                System.Windows.Forms.Application.DoEvents();

                if (dlgProgressActivity.StopSignal == true) return false;
                return true;
            }
        }

        public class Utils01
        {
            public enum EnumToWhat
            {
                None,
                Screen,
                Owner
            }


            public static void SetDialogSizeToOwner(Window owner,
                                                    Window dialog,
                                                    int percentWidth, int percentHeight,
                                                    EnumToWhat toWhat)
            {

                if (owner != null) dialog.Owner = owner;
                // Centering on the owner is requested even when owner is null, in which case no
                // size is applied below.
                if (toWhat != EnumToWhat.None) dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // Without an owner there is neither a screen nor an owner size to take percentages
                // from.
                if (owner == null) return;  /* nic nemam */



                switch (toWhat)
                {
                    // None falls through to Screen, so it sizes against the screen but does not
                    // set the startup location.
                    case EnumToWhat.None:
                    case EnumToWhat.Screen:
                        var screen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(owner).Handle);
                        var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(owner);
                        // Percent of the working area of the screen holding the owner, turned from
                        // pixels into device-independent units, e.g. 50 on a 1920 pixel wide area
                        // gives 960 at 100 % scaling and 640 at 150 %; zero or negative keeps the
                        // current size.
                        if (percentWidth > 0) dialog.Width = percentWidth / 100f * screen.WorkingArea.Width / dpi.DpiScaleX;
                        if (percentHeight > 0) dialog.Height = percentHeight / 100f * screen.WorkingArea.Height / dpi.DpiScaleY;
                        break;

                    case EnumToWhat.Owner:
                        // ActualWidth is zero before the owner has been laid out, which would give
                        // a zero sized dialog.
                        if (percentWidth > 0) dialog.Width = percentWidth / 100f * owner.ActualWidth;
                        if (percentHeight > 0) dialog.Height = percentHeight / 100f * owner.ActualHeight;
                        break;
                }
            }
        }
    }
}
