/*
 * Event data for dismissing the dialog queue: the cause, timeout or advance, and the final
 * payload.
 */
namespace DALRARA.SwitchBlade.Dialog
{
    public enum DismissPayloadContext
    {
        IsAfterTimeout,
        IsFromAdvance
    }

    public struct DismissDialogQueueInfo
    {
        public DismissPayloadContext Context;
        public DialogPayload FinalPayload;
    }
}
