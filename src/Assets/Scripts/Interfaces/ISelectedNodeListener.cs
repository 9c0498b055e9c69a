/*
 * Notified when a node is selected and given a deferred typed by deselection reason.
 */
using DALRARA.SwitchBlade.Util.Promise;

public interface ISelectedNodeListener
{
    void NodeWasSelected(MMMNodeView node, Deferred<NodeDeselectionReason> selectedPromise);
}
