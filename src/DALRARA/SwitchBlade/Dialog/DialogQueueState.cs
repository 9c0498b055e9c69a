/*
 * Visibility of the dialog queue, including a transitional becoming-hidden state.
 */
namespace DALRARA.SwitchBlade.Dialog
{
    public enum DialogQueueState
    {
        Hidden,
        Visible,
        BecomingHidden
    }
}
