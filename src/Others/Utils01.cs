/*
 * Windows Forms interop helpers: a wait that keeps pumping UI messages, and setting a Forms window
 * as the owner of a WPF window.
 */
namespace EvtaDor.Others
{
    public class Utils01
    {
        public static void WaitForGUI(int timeToWait10ms)
        {
            // The argument drops by 10 for each 10 ms sleep, so it counts milliseconds: 50 gives
            // five passes of DoEvents.
            while (timeToWait10ms > 0)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
                timeToWait10ms -= 10;
            }

        }

        public static void SetOwner(System.Windows.Forms.Form ownerForm, System.Windows.Window window)
        {
            var helper = new System.Windows.Interop.WindowInteropHelper(window);
            helper.Owner = ownerForm.Handle;
        }
    }
}
