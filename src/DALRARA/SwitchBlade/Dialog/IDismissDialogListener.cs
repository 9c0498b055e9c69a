/*
 * Listener notified when the dialog queue is dismissed, together with a sequence queue.
 */
using DALRARA.SwitchBlade.Util;

namespace DALRARA.SwitchBlade.Dialog
{
    public interface IDismissDialogListener
    {
        void OnDismissQueue(DismissDialogQueueInfo evt, ISequenceQueue queue);
    }
}
