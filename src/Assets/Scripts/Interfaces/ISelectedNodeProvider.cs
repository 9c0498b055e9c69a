/*
 * Exposes the selected map node and its deselection-reason deferred.
 */
using DALRARA.SwitchBlade.Util.Promise;

public interface ISelectedNodeProvider
{
    MMMNodeView SelectedNode { get; }
    Deferred<NodeDeselectionReason> SelectedNodePromise { get; }
}
