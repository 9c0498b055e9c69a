/*
 * Tracks the currently selected node view, together with the deferred that ends its selection, by
 * listening to the node-selected signal while enabled.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class WorldMapNodeSelector : SwitchBladeInitializableBehaviour, ISelectedNodeProvider
{
    [SwitchBladeInject]
    private NodeSelectedSignal signalNodeSelected;

    public MMMNodeView SelectedNode { get; private set; }
    public Deferred<NodeDeselectionReason> SelectedNodePromise { get; private set; }

    protected override void Initialized()
    {
        // If the behaviour is already enabled when initialization completes, this makes the signal
        // subscription.
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        signalNodeSelected += NodeWasSelected;
    }

    private void OnDisable()
    {
        signalNodeSelected -= NodeWasSelected;
    }

    private void NodeWasSelected(MMMNodeView node, Deferred<NodeDeselectionReason> selectedPromise)
    {
        // New node was selected before previous node's promise terminated - terminate it now.
        if (SelectedNodePromise != null && SelectedNodePromise.IsPending())
        {
            SelectedNodePromise.Resolve(NodeDeselectionReason.SelectedNewNode);
        }

        SelectedNode = node;
        SelectedNodePromise = selectedPromise;

        // Both properties return to null once this deferred settles for any reason, so a null
        // SelectedNode means nothing is selected.
        selectedPromise.Always( () =>
        {
            SelectedNode = null;
            SelectedNodePromise = null;
        });

    }
}
