/*
 * Builds a tabbed settings dialog from TabControlItemgInfo descriptions. Each description names a
 * tab and a page URI that is loaded into a Frame inside it. TabControlItemgInfosStore flattens
 * groups of descriptions into one array. Show creates a DlgSimpleTabs sized from the properties
 * and adds each tab through TabToDialog. Once a page has loaded, TabToDialog hands it its data
 * objects plus OthersClasses and lets it fill its controls. A Closing handler then collects the
 * values and reports the outcome through OnDlgClosed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using EvtaDor.Delegates;
using EvtaDor.Setup;
using EvtaDor.Xml;

namespace EvtaDor.DialogsSimple
{
    /// <summary>
    /// Describes one tab: tabName is its header and tabContent the page URI. dataToFromPage holds
    /// the objects passed to the page. iTabControlItemgInfoUserControl is filled in once the page
    /// has loaded.
    /// </summary>
    public class TabControlItemgInfo
    {
        public string tabName = String.Empty;
        public string tabContent = String.Empty;
        public string mainControlName = String.Empty;
        public ITabControlItemgInfoUserControl iTabControlItemgInfoUserControl;
        public enum EnumAction
        {
            None,
            SetValue
        };

        public EnumAction action;

        public object[] dataToFromPage;

        /// <summary>
        /// Clears the page reference and data, so the description can be reused for another dialog.
        /// The name and URI fields are kept.
        /// </summary>
        public void Reset()
        {
            iTabControlItemgInfoUserControl = null;
            dataToFromPage = null;
            action = EnumAction.None;
        }
    }

    public class TabControlItemgInfosStore
    {
        /// <summary>
        /// Stays null until the first non-empty Add; IsTabs and Tabs both allow for that.
        /// </summary>
        protected List<TabControlItemgInfo> tabs;

        public void Add(params TabControlItemgInfo[] tabControlItemgInfos)
        {
            if (tabControlItemgInfos == null || tabControlItemgInfos.Length <= 0) return;
            if (tabs == null) tabs = new List<TabControlItemgInfo>();
            tabs.AddRange(tabControlItemgInfos);
        }

        /// <summary>
        /// Null inner arrays are skipped. Example: Add(new[]{a,b}, null, new[]{c}) stores a, b, c.
        /// </summary>
        public void Add(params TabControlItemgInfo[][] tabControlItemInfoss)
        {
            if (tabControlItemInfoss == null || tabControlItemInfoss.Length <= 0) return;
            if (tabs == null) tabs = new List<TabControlItemgInfo>();
            foreach (TabControlItemgInfo[] tabControlItemInfos in tabControlItemInfoss)
                if (tabControlItemInfos != null) tabs.AddRange(tabControlItemInfos);
        }

        public bool IsTabs => tabs != null && tabs.Count > 0;

        /// <summary>
        /// Returns a copy of the list, or null when nothing was added.
        /// </summary>
        public TabControlItemgInfo[] Tabs => tabs?.ToArray();
    }

    public class DlgSimpleTabsUtils
    {
        public string Header { get; set; }
        public Window Owner { get; set; }
        public WindowStartupLocation StartupLocation { get; set; }
        /// <summary>
        /// Width is fixed, since Show sets Min and Max to it; Height is only the starting size.
        /// </summary>
        public int WidthDlg { get; set; } = 400;
        public int HeightDlg { get; set; } = 400;
        public int FontSizeDlg { get; set; } = 20;
        public object[] OthersClasses { get; set; }
        public bool NoCancelButton { get; set; }
        public int SelectTab { get; set; }

        /// <summary>
        /// Called from the dialog's Closing handler with the outcome.
        /// </summary>
        public DelegatesUniversal.DelegateUniversalVoidToBool OnDlgClosed;

        /// <summary>
        /// The most recently shown dialog; Close acts on it.
        /// </summary>
        private DlgSimpleTabs dlgSimpleTabs;

        /// <summary>
        /// Flattens the groups first. If all of them are null or empty, Tabs is null and the other
        /// overload shows its message.
        /// </summary>
        public async Task Show(params TabControlItemgInfo[][] tabControlItemgInfoss)
        {
            TabControlItemgInfosStore tabControlItemgInfosStore = new TabControlItemgInfosStore();
            tabControlItemgInfosStore.Add(tabControlItemgInfoss);
            await Show(tabControlItemgInfosStore.Tabs);
        }

        public async Task Show(params TabControlItemgInfo[] tabControlItemgInfos)
        {
            // A null or empty list shows a message box and opens no dialog.
            if (tabControlItemgInfos == null || tabControlItemgInfos.Length <= 0)
            {
                MessageBox.Show("Neni dostupna zadna konfigurace!", "Konfigurace");
                return;
            }

            dlgSimpleTabs = new DlgSimpleTabs
            {
                Width = WidthDlg,
                MinWidth = WidthDlg,
                MaxWidth = WidthDlg,
                Height = HeightDlg,
                WindowStyle = WindowStyle.ToolWindow,
                TextHeader = Header,
                Owner = Owner,
                WindowStartupLocation = StartupLocation,
                FontSize = FontSizeDlg
            };

            dlgSimpleTabs.CancelButton.Visibility = NoCancelButton ? Visibility.Collapsed : Visibility.Visible;

            // Each await resumes only after that tab's page has raised Navigated, so pages get
            // their data in list order.
            foreach (TabControlItemgInfo tabControlItemgInfo in tabControlItemgInfos)
                await TabToDialog(dlgSimpleTabs.Tabs, tabControlItemgInfo, OthersClasses);

            // Selected only after every tab exists.
            dlgSimpleTabs.Tabs.SelectedIndex = SelectTab;

            // OK only. Every page first writes its controls back with GetValues, then each
            // SetupWrapper in its data is saved. Other objects in dataToFromPage are not saved.
            // OnDlgClosed gets true after OK and false otherwise, also when a page or a save fails.
            dlgSimpleTabs.Closing += ((sender, e) =>
            {
                try
                {
                    DlgSimpleTabs dlg = (DlgSimpleTabs)sender;
                    // Reads the hiding property of DlgSimpleTabs. Closing through the title bar or
                    // Close leaves it null, which counts as not OK.
                    if (dlg.DialogResult.HasValue && dlg.DialogResult.Value)
                    {
                        foreach (TabControlItemgInfo gettingInfo in tabControlItemgInfos)
                        {
                            gettingInfo.iTabControlItemgInfoUserControl.GetValues();
                            if (gettingInfo.dataToFromPage == null) continue;
                            foreach (object o in gettingInfo.dataToFromPage)
                                if (o is SetupWrapper wrapper) wrapper.Save(XmlSerialization.EnumParams.None);
                        }
                        OnDlgClosed?.Invoke(true);
                    }
                    else OnDlgClosed?.Invoke(false);
                }
                catch (Exception)
                {
                    OnDlgClosed?.Invoke(false);
                }
            });
            // Blocks until the dialog closes, so the task returned by Show finishes only after
            // OnDlgClosed has run.
            dlgSimpleTabs.ShowDialog();
        }

        /// <summary>
        /// Does nothing before the first Show. Closing from code sets no OK result, so OnDlgClosed
        /// gets false.
        /// </summary>
        public void Close()
        {
            dlgSimpleTabs?.Close();
        }

        /// <summary>
        /// Appends a tab, or inserts it at pos, holding a Frame for the page. The task completes
        /// once the frame has navigated, with the page's ITabControlItemgInfoUserControl or null
        /// when the frame has no content.
        /// </summary>
        public static Task<ITabControlItemgInfoUserControl> TabToDialog(TabControl tabControl, TabControlItemgInfo taskTabConfigInfo, object[] OthersClasses = null, int pos = -1)
        {
            TaskCompletionSource<ITabControlItemgInfoUserControl> task = new TaskCompletionSource<ITabControlItemgInfoUserControl>();
            Frame frame = new Frame();
            // Each frame keeps its own journal and hides its navigation bar.
            frame.JournalOwnership = System.Windows.Navigation.JournalOwnership.OwnsJournal;
            frame.NavigationUIVisibility = NavigationUIVisibility.Hidden;
            frame.Navigate(new Uri(taskTabConfigInfo.tabContent, UriKind.RelativeOrAbsolute));
            frame.Navigated += ((sender, e) =>
            {
                taskTabConfigInfo.iTabControlItemgInfoUserControl = (ITabControlItemgInfoUserControl)((Frame)sender).Content;
                if (taskTabConfigInfo.iTabControlItemgInfoUserControl != null)
                {
                    // Page data comes first, then OthersClasses, which every tab shares. Example:
                    // data {a} and OthersClasses {x, y} give [a, x, y].
                    List<object> BassicClasses = new List<object>();
                    if (taskTabConfigInfo.dataToFromPage != null)
                        BassicClasses.AddRange(taskTabConfigInfo.dataToFromPage);
                    if (OthersClasses != null)
                        BassicClasses.AddRange(OthersClasses);

                    taskTabConfigInfo.iTabControlItemgInfoUserControl.ClassesToDlg(BassicClasses);
                    // Called after ClassesToDlg, so the page already has its objects when it fills
                    // its controls.
                    taskTabConfigInfo.iTabControlItemgInfoUserControl.SetValues();
                }
                task.SetResult(taskTabConfigInfo.iTabControlItemgInfoUserControl);
            });
            // Example: with 3 tabs and pos -1, the new tab goes in at index 3, the end.
            if (pos < 0)
                pos = tabControl.Items.Count;
            tabControl.Items.Insert(pos, new TabItem
            {
                Header = taskTabConfigInfo.tabName,
                Content = frame,
                FontWeight = FontWeights.Bold
            });
            return task.Task;
        }
    }
}
