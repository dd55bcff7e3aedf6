namespace EvtaDor.DialogsForm
{
    /// <summary>
    /// Prázdné Windows Forms okno, do kterého kreslí SimpleWinFormDraw
    /// </summary>
    public class DlgSimpleWinForm : System.Windows.Forms.Form
    {
    }
}
