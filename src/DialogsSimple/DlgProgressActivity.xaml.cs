/*
 * Shows progress for a step-by-step job that a caller drives through a callback. Run opens the
 * window without blocking and counts from ProgressStateMin up to, but not including,
 * ProgressStateMax. For each step it calls the delegate, pumps pending window messages, and then
 * updates the state label and the bar. The Stop button only raises stopSignal, and the loop checks
 * that flag once per step. Once Run has shown the window, every return path closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EvtaDor.DialogsSimple
{
    /// <summary>
    /// Interaction logic for DlgProgressActivity.xaml
    /// </summary>
    public partial class DlgProgressActivity : Window
    {
        /// <summary>
        /// Write-only. A null, empty or whitespace value is shown as "---".
        /// </summary>
        public string Title
        {
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                    base.Title = value;
                else
                    base.Title = "---";
            }
        }

        public uint ProgressStateMin
        {
            // The bar stores doubles, so these getters truncate to uint.
            get { return (uint)pbState.Minimum; }
            set { pbState.Minimum = value; }
        }

        public uint ProgressStateMax
        {
            get { return (uint)pbState.Maximum; }
            set { pbState.Maximum = value; }
        }

        public uint ProgressStateAktual
        {
            set
            {
                // Clamps the value, so a step past the end shows a full bar.
                if (value > pbState.Maximum) value = (uint)pbState.Maximum;
                pbState.Value = value;
                // Forces a layout pass right away, because Run keeps the UI thread busy between
                // its DoEvents calls.
                pbState.UpdateLayout();
            }
        }

        public string LabelName
        {
            set { lActionName.Content = value; }
        }

        public string LabelState
        {
            set { lActionState.Content = value; }
        }

        public string LabelTime
        {
            set { lActionTime.Content = value; }
        }

        public bool StopEnable
        {
            set { bStop.IsEnabled = value; }
        }

        /// <summary>
        /// Set by the Stop button, cleared at the start of Run, and read once per loop step.
        /// </summary>
        private bool stopSignal;

        public bool StopSignal
        {
            get { return stopSignal; }
            set { stopSignal = value; }
        }

        private void OnStopClick(object sender, RoutedEventArgs e)
        {
            stopSignal = true;
        }

        public EnumRangeType RangeType { get; set; }

        /// <summary>
        /// Receives the current step number. Returning Finish ends Run early; None and Next both
        /// continue.
        /// </summary>
        public delegate EnumContinue DelegateNext(uint number);

        /// <summary>
        /// Result of Run. Both a Stop click and a Finish from the delegate give Stop.
        /// </summary>
        public enum EnumResult
        {
            InvalidParam,
            OK,
            Stop,
            Error
        };

        public enum EnumRangeType
        {
            Percent,
            Numbers
        }

        public enum EnumContinue
        {
            None,
            Next,
            Finish
        }

        public DlgProgressActivity()
        {
            InitializeComponent();
        }

        public EnumResult Run(DelegateNext delegateNext)
        {
            if (delegateNext == null) return EnumResult.InvalidParam;

            // The window is not modal, so the loop below runs on the caller's thread while the
            // window stays visible.
            Show();
            stopSignal = false;
            try
            {
                // Example: Min 0 and Max 10 call the delegate with 0 to 9, so the last bar value
                // is 9. If Max is not above Min, nothing runs and the result is OK.
                for (uint akt = ProgressStateMin; akt < ProgressStateMax; akt++)
                {
                    if (stopSignal) return EnumResult.Stop;
                    if (delegateNext(akt) == EnumContinue.Finish) return EnumResult.Stop;

                    // Lets the window repaint and handle a Stop click on this same thread.
                    System.Windows.Forms.Application.DoEvents();
                    switch (RangeType)
                    {
                        case EnumRangeType.Percent:
                            // Example: akt 5 and Max 20 give "25 %". Max is never 0 here, because
                            // the loop would not have run.
                            LabelState = ((int)(100.0 * akt / ProgressStateMax)) + " %";
                            break;

                        case EnumRangeType.Numbers:
                            // Example: "5 z 20".
                            LabelState = akt + " z " + ProgressStateMax;
                            break;
                    }
                    ProgressStateAktual = akt;
                }
                return EnumResult.OK;
            }
            catch
            {
                // An exception from the delegate or from the UI is swallowed and reported as
                // Error.
                return EnumResult.Error;
            }
            finally
            {
                // Runs on OK, Stop and Error alike.
                Close();
            }
        }
    }
}
