/*
 * Listener notified when a dialog payload is displayed, together with a sequence queue.
 */
using DALRARA.SwitchBlade.Util;

namespace DALRARA.SwitchBlade.Dialog
{
    public interface IDisplayDialogListener
    {
        void OnDisplayPayload(DisplayPayloadInfo evt, ISequenceQueue queue);
    }
}
