/*
 * Event data for advancing to the end of a dialog payload, recording whether an interrupt or an
 * advance caused it, along with any skip information.
 */
namespace DALRARA.SwitchBlade.Dialog
{
    public enum AdvancePayloadContext
    {
        IsFromInterrupt,
        IsFromAdvance
    }

    public struct AdvanceToEndOfDialogInfo
    {
        public AdvancePayloadContext Context;
        public DialogPayload Payload;
        public ISwitchBladeWrapper SkipInformation;
    }
}
