/*
 * Listener notified when a dialog payload is advanced to its end, together with a sequence queue.
 */
using DALRARA.SwitchBlade.Util;

namespace DALRARA.SwitchBlade.Dialog
{
    public interface IAdvanceToEndOfDialogListener
    {
        void OnAdvanceToEndOfCurrentPayload(AdvanceToEndOfDialogInfo evt, ISequenceQueue queue);
    }
}
