/*
 * Declares two interfaces with no behaviour: one receives a list of objects plus value calls, the
 * other takes an item count and per-item progress calls.
 */
using System.Collections.Generic;

namespace EvtaDor.DialogsSimple
{
    public interface ITabControlItemgInfoUserControl
    {
        void ClassesToDlg(List<object> objs);
        void SetValues();
        void GetValues();
    }

    // ------------------------------------------------------
    public interface IUseProgressActivity
    {
        void Items(uint items);
        void Start();
        void Stop();
        bool ItemActual(uint item);
        bool StopSignal { get; }
        void Hide();
        void Close();
    }
}
