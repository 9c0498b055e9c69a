/*
 * Passes a panel choice, with optional extra instructions, from whoever sets it to the next
 * consumer; PanelNavigationController reads it once when it starts up. A later SetFocus overwrites
 * an earlier one.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

/// <summary>
/// Requires non-lazy singleton
/// </summary>
public class PendingMenuManager : SwitchBladeInitializableBehaviour
{
    private PendingFocus focus;

    public bool HasPanelFocus
    {
        get
        {
            return focus != null;
        }
    }

    /// <summary>
    /// Returns the stored focus and clears it, so a second call returns null until SetFocus runs
    /// again.
    /// </summary>
    public PendingFocus TryConsumeFocus()
    {
        var setTo = focus;
        focus = null;
        return setTo;
    }

    public void SetFocus(NavigablePanelScriptable setTo, ISwitchBladeWrapper withInstructions = null)
    {
        focus = new PendingFocus()
        {
            Panel = setTo,
            WithInstructions = withInstructions
        };
    }
}

public class PendingFocus
{
    public NavigablePanelScriptable Panel;
    public ISwitchBladeWrapper WithInstructions;
}
