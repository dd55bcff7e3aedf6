/*
 * Exercises Windows Forms helpers. These are the StringToT maps, which pair texts with values and
 * fill combo boxes, and the SimpleWinFormDraw plotters, checked by reading pixels back from the
 * screen. Text01's private font search is reached through reflection. Each test body runs through
 * OnSta on a new STA thread, and the shared WinForms collection keeps these tests from running in
 * parallel with one another.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvtaDor.AppWPF;
using EvtaDor.Collections;
using EvtaDor.DialogsForm;
using Utils01 = EvtaDor.Others.Utils01;
using Xunit;

namespace EvtaDor.Tests
{
    [Collection("WinForms")]
    public class WinFormsTests
    {
        // Windows Forms objects are made and used on one dedicated STA thread
        static void OnSta(Action action)
        {
            Exception error = null;
            // The exception is caught inside the thread and rethrown on the test thread; an
            // exception left unhandled on a raw thread would end the process instead of failing
            // the test.
            var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The Join is capped at 60 s, so a hung form fails the test instead of blocking the
            // run.
            Assert.True(thread.Join(60000), "WinForms thread did not finish");
            if (error != null) throw new Exception("WinForms thread failed", error);
        }

        [Fact]
        public void StringToTMapsTextsAndValuesAndFillsComboBoxes()
        {
            OnSta(() =>
            {
                // Each row pairs a text with its value; the row order is the order GetAllStrings
                // and the combo box items follow.
                var map = new StringToT<int>(new object[,] { { "Fast", 1 }, { "Slow", 2 }, { "Off", 0 } });
                Assert.Equal(2, map.GetTByString("Slow"));
                // An unknown text gives default(int), 0, and an unknown value gives an empty
                // string.
                Assert.Equal(0, map.GetTByString("Unknown"));
                Assert.Equal("Slow", map.GetStringByT(2));
                Assert.Equal(string.Empty, map.GetStringByT(7));
                Assert.Equal(new[] { "Fast", "Slow", "Off" }, map.GetAllStrings());

                var box = new ComboBox();
                map.ToComboBox(box, 2);
                Assert.Equal(new object[] { "Fast", "Slow", "Off" }, box.Items.Cast<object>().ToArray());
                Assert.Equal("Slow", box.Text);

                var blank = new ComboBox { Text = "old" };
                // Value 7 is not in the map: the items are still filled, but the old text is
                // cleared.
                map.ToComboBox(blank, 7);
                Assert.Equal(3, blank.Items.Count);
                Assert.Equal(string.Empty, blank.Text);
            });
        }

        [Fact]
        public void StringToTWithGroupsFiltersByGroupBitsAndResolvesActual()
        {
            OnSta(() =>
            {
                // The third column holds EnumGroups flags. ToComboBox(Third) keeps the rows whose
                // flags include Third, here B and C. It replaces the stale item and selects the
                // first row kept.
                var map = new StringToTWithGroups<int>(new object[,] {
                    { "A", 1, EnumGroups.First }, { "B", 2, EnumGroups.Second | EnumGroups.Third }, { "C", 3, EnumGroups.Third } });
                var box = new ComboBox();
                box.Items.Add("stale");
                map.ToComboBox(box, EnumGroups.Third);
                Assert.Equal(new object[] { "B", "C" }, box.Items.Cast<object>().ToArray());
                Assert.Equal(0, box.SelectedIndex);
                Assert.Equal("B", box.Text);

                // None matches no row, so the box is left empty.
                map.ToComboBox(box, EnumGroups.None);
                Assert.Empty(box.Items);

                // Setting ActualString resolves ActualT from the map; a text not in the map gives
                // 0.
                map.ActualString = "C";
                Assert.Equal(3, map.ActualT);
                map.ActualString = "Z";
                Assert.Equal(0, map.ActualT);
            });
        }

        // Colour of the screen pixel at a point of the form's client area
        static Color ScreenPixel(Form form, int x, int y)
        {
            using (var bmp = new Bitmap(1, 1))
            {
                // Copies one screen pixel at the client point turned into screen coordinates, so
                // it reads the form's colour only while that form is shown and uncovered.
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                    g.CopyFromScreen(form.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
                return bmp.GetPixel(0, 0);
            }
        }

        [Fact]
        public void SimpleWinFormDrawDrawsLinesUntilTheWindowCloses()
        {
            OnSta(() =>
            {
                var draw = new SimpleWinFormDraw();
                draw.Init(100);
                var form = Application.OpenForms.OfType<DlgSimpleWinForm>().Single();
                // Gives the form time to appear before anything is drawn or read.
                Utils01.WaitForGUI(300);
                // value v sits at height/2 - v*scaleY; 0 is the middle line
                double v = 10 / draw.scaleY;
                draw.Draw(new[] { v, 0, -v });
                draw.Draw(new[] { v, 0, -v });
                // Pushes pending GDI drawing out before the screen is read.
                draw.g.Flush();
                int mid = draw.height / 2;
                Assert.Equal(Color.Red.ToArgb(), ScreenPixel(form, 1, mid - 10).ToArgb());
                Assert.Equal(Color.Green.ToArgb(), ScreenPixel(form, 1, mid).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), ScreenPixel(form, 1, mid + 10).ToArgb());
                Assert.Equal(2, draw.position);

                form.Close();
                Utils01.WaitForGUI(50);
                // After the window closes, Draw must not advance position.
                draw.Draw(new[] { v, 0, -v });
                Assert.Equal(2, draw.position);

                var xyForm = new Form { Width = 200, Height = 200 };
                xyForm.Show();
                Utils01.WaitForGUI(300);
                var xy = new SimpleWinFormDrawXY { RangeX = 200, RangeY = 200 };
                xy.Init(xyForm);
                xy.Draw(20, 30);
                // With both ranges at 200 on this form, (20, 30) maps to x 100 + 20 and y 100 -
                // 30, so y grows upward from the centre; the pixel read is 2 px further right and
                // down.
                Assert.Equal(Color.Blue.ToArgb(), ScreenPixel(xyForm, 100 + 20 + 2, 100 - 30 + 2).ToArgb());
                xyForm.Close();
            });
        }

        [Fact]
        public void FindFontGivesLargestFontThatFitsTheBox()
        {
            OnSta(() =>
            {
                var flags = BindingFlags.NonPublic | BindingFlags.Static;
                // Private static FindFont is called with the text and a box 120 wide and 40 high.
                var font = (Font)typeof(Text01).GetMethod("FindFont", flags).Invoke(null, new object[] { "AAA", 120, 40 });
                Func<Font, Size> measure = f => (Size)typeof(Text01).GetMethod("FindSizeOfFont", flags).Invoke(null, new object[] { "AAA", f });
                Size fits = measure(font);
                // The fit is strict: both sides must be smaller than the box.
                Assert.True(fits.Width < 120 && fits.Height < 40, $"{fits} does not fit");
                // One point larger must no longer fit, which makes the returned size the largest
                // that fits.
                Size next = measure(new Font(font.FontFamily, font.Size + 1));
                Assert.False(next.Width < 120 && next.Height < 40, $"size {font.Size + 1} fits too");
                // a box too small even for 1-point text gives the smallest font tried
                var tiny = (Font)typeof(Text01).GetMethod("FindFont", flags).Invoke(null, new object[] { "AAA", 1, 1 });
                Assert.Equal(1, tiny.Size);
            });
        }
    }
}
