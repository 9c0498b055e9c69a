/*
 * Event data for showing a dialog payload: why it is shown, the payload itself, and information
 * about payloads that were skipped.
 */
namespace DALRARA.SwitchBlade.Dialog
{
    public enum DisplayPayloadContext
    {
        IsFirstShown,
        IsAfterTimeout,
        IsFromInterrupt,
        IsFromAdvance
    }

    public struct DisplayPayloadInfo
    {
        public DisplayPayloadContext Context;
        public DialogPayload Payload;
        public SkippedPayloadInfo SkippedInfo;
    }
}
