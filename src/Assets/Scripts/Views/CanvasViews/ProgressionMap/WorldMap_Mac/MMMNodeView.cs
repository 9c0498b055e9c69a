/*
 * A base view for one node on a scrolling world map. Setup binds it to a node model, subscribes to
 * that model's lock, unlock, visit and complete events, offsets its layout by the node's curve
 * value, and draws a connector line toward the next node. Selectability is governed by lenses:
 * while any lens from RequestMakeNodeUnselectable is alive the node cannot be selected, and a
 * locked node holds one such lens itself. A tap (pointer down, then up with no drag starting in
 * between) tries to select the node; the selection is a deferred that stays pending until
 * something resolves it. Each model state change builds a per-node action queue that first scrolls
 * the map to the node, lets listeners add to it, then hands it to the parent queue.
 */
using System.Diagnostics;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Zenject;
using TMPro;
using Zenject;


public abstract class MMMNodeView : SwitchBladeInitializableBehaviour, IPointerDownHandler, IPointerUpHandler,
	IBeginDragHandler, IDragHandler, IEndDragHandler
{
	//=========================================================================
	//= Public Delegates ======================================================
	//=========================================================================
	public delegate void NodeReconfiguredDelegate(MMMMapNode node);

	public delegate void NodeStateChangedDelegate(IPriorityActionQueue actionQueue, WorldMapNodeState newState);

	public delegate void NodeUnlockedDelegate(IPriorityActionQueue actionQueue);

	public delegate void NodeCompletedDelegate(IPriorityActionQueue actionQueue);

	public delegate void NodeSelectedDelegate(MMMNodeView nodeView, Deferred<NodeDeselectionReason> selectionPromise);


	//=========================================================================
	//= Injectable Components Hookups =========================================
	//=========================================================================
	[HeaderAttribute("UI Component Hookups")]
	[SerializeField]
	private TextMeshProUGUI textNodeIndex;

	[SerializeField]
	private FocusCameraHandle focusCameraHandle;

	[SerializeField]
	private RectTransform lineRect;

	[SerializeField]
	private VerticalLayoutGroup layoutGroup;

	[SwitchBladeInject]
	IWorldMapDragHandler dragHandler;

	[SwitchBladeInject]
	ISelectedNodeProvider selectedNodeProvider;

	[SwitchBladeInject]
	NodeSelectedSignal signalNodeSelected;

	[SwitchBladeInject]
	IWorldMapNodeActionPriorityProvider priorityProvider;

	[SwitchBladeInject]
	IPriorityActionQueue parentActionQueue;

	[SwitchBladeInject]
	MMMWorldMapScrollingController scrollingController;

	[SwitchBladeInject]
	IWorldMapStructureProvider worldMap;

	[SwitchBladeInject]
	WorldMapSettingsScriptable worldMapSettings;

	[SwitchBladeInject]
	AudioPlayer audioPlayer;

	[SwitchBladeInjectOptional]
	WorldMapDebugProvider debugProvider;

	//=========================================================================
	//= Private Members =======================================================
	//=========================================================================
	MMMMapNode node;
	/// <summary>
	/// Armed on pointer down and disarmed when a drag begins, so a release only counts as a press
	/// if no drag happened in between.
	/// </summary>
	bool pointerDownOnNode = false;
	/// <summary>
	/// Non-null exactly while this node is selected; the Always callback registered in TrySelecting
	/// sets it back to null.
	/// </summary>
	Deferred<NodeDeselectionReason> selectionPromise = null;

	/// <summary>
	/// Every lens this manager hands out and that is not yet finished counts toward making the node
	/// unselectable.
	/// </summary>
	BooleanLensManager lensManagerUnselectable = new BooleanLensManager();
	/// <summary>
	/// The single lens held while the model is Locked; the null checks around it keep repeated lock
	/// events from stacking lenses.
	/// </summary>
	ILens lensUnselectableLocked = null;


	//=========================================================================
	//= Public Methods ========================================================
	//=========================================================================
	protected MMMNodeView()
	{
	}

	public event NodeReconfiguredDelegate OnNodeReconfigured;
	public event NodeStateChangedDelegate OnNodeStateChanged;
	public event NodeUnlockedDelegate OnNodeUnlocked;
	public event NodeCompletedDelegate OnNodeCompleted;
	public event NodeSelectedDelegate OnNodeSelected;

	public MMMMapNode Node => node;

	/// <summary>
	/// The world position is implicitly converted to Vector2, so z is dropped.
	/// </summary>
	public Vector2 PlanePosition => transform.position;

	public virtual bool IsSelectable
	{
		get { return !LensUtilities.AnyLensesExist(lensManagerUnselectable); }
	}

	public bool IsSelected
	{
		get { return selectionPromise != null; }
	}
	public Deferred<NodeDeselectionReason> SelectionPromise =>
		selectionPromise;


	private void Awake()
	{
		// The focus handle stays hidden until the node is selected.
		focusCameraHandle.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		Cleanup();
	}

	/// <summary>
	/// The handlers added here are only removed again by Cleanup.
	/// </summary>
	protected virtual void Setup(MMMMapNode node)
	{
		this.node = node;
		this.node.OnNodeLockedInternal += OnNodeLockedInternal;
		this.node.OnNodeUnlockedInternal += OnNodeUnlockedInternal;
		this.node.OnNodeVisitedInternal += OnNodeVisitedInternal;
		this.node.OnNodeCompletedInternal += OnNodeCompletedInternal;
		if (this.node.State == WorldMapNodeState.Locked)
		{
			lensUnselectableLocked = RequestMakeNodeUnselectable();
		}

		// The curve is sampled at this node's local index and rounded. For example, 37.6 becomes
		// 38, so padding top is -38 and the focus handle sits at y = -38/2 - 100 = -119 (integer
		// division).
		int offsetY = Mathf.RoundToInt(node.CurveOffset.Evaluate(node.NodeLocalIndex));

		// A negative top padding moves the children up by offsetY.
		layoutGroup.padding.top = -offsetY;
		focusCameraHandle.transform.localPosition = new Vector3(0, -offsetY / 2 - 100, 0);

		// Nodes whose local index is at or beyond NumNodesInZone get no connector line.
		if (node.NodeLocalIndex < node.ViewInfo.NumNodesInZone)
		{
			lineRect.gameObject.SetActive(true);
			Vector3 source = new Vector3(0, offsetY / 2, 0);
			// The line runs from half this node's offset to a point 300 units to the right at half
			// the next node's offset. For example, with offsetY 40 and next offset 0 it goes from
			// (0,20) to (300,0), about 300.7 long.
			Vector3 dest = new Vector3(source.x + 300, Mathf.RoundToInt(node.CurveOffset.Evaluate(node.NodeLocalIndex + 1)) / 2, 0);

			lineRect.sizeDelta = new Vector2(Vector3.Distance(source, dest), lineRect.sizeDelta.y);
			Vector3 dif = dest - source;

			// Vector3.Angle is unsigned (0 to 180), so the rotation direction comes only from the
			// sign of offsetY.
			float angle = Vector3.Angle(dif, transform.right);
			if (offsetY > 0)
			{
				angle *= -1;
			}

			lineRect.localEulerAngles = new Vector3(0, 0, angle);
		}
		else
		{
			lineRect.gameObject.SetActive(false);
		}

		textNodeIndex.text = this.node.NodeIndex.ToString();

		// Listeners are told only after layout and the index text are updated.
		if (OnNodeReconfigured != null)
		{
			OnNodeReconfigured(this.node);
		}
	}

	/// <summary>
	/// Nulling node and the lens makes a second call do no further unsubscribing or finishing.
	/// </summary>
	public virtual void Cleanup()
	{
		if (node != null)
		{
			node.OnNodeLockedInternal -= OnNodeLockedInternal;
			node.OnNodeUnlockedInternal -= OnNodeUnlockedInternal;
			node.OnNodeVisitedInternal -= OnNodeVisitedInternal;
			node.OnNodeCompletedInternal -= OnNodeCompletedInternal;
			node = null;
		}
		if (lensUnselectableLocked != null)
		{
			lensUnselectableLocked.Finish();
			lensUnselectableLocked = null;
		}
		pointerDownOnNode = false;
	}

	protected virtual void OnNodePressed()
	{
		// TrySelecting returns null only when the node is unselectable. An already selected node
		// gets its pending promise back, so it plays the select sound again.
		if(TrySelecting() != null)
			audioPlayer.PlayClip(worldMapSettings.SoundSelectNode, AudioMixerGroup.Menu);
		else
			audioPlayer.PlayClip(worldMapSettings.SoundTapNodeLocked, AudioMixerGroup.Menu);
	}

	/// <summary>
	/// The caller owns the returned lens, and the node stays unselectable until Finish is called on
	/// it.
	/// </summary>
	public ILens RequestMakeNodeUnselectable()
	{
		BooleanLens lens = lensManagerUnselectable.CreateLens();
		return lens;
	}

	public Deferred<NodeDeselectionReason> TrySelecting()
	{
		// Re-selecting a node that is still selected returns the same promise and fires no events.
		if (selectionPromise != null && selectionPromise.IsPending())
		{
			return selectionPromise;
		}

		if (IsSelectable)
		{
			// If another node is selected, deselect it and open this node
			if (selectedNodeProvider.SelectedNodePromise != null &&
				selectedNodeProvider.SelectedNodePromise.IsPending())
			{
				// The provider's current pending selection is resolved with SelectedNewNode before
				// this node's promise is created.
				selectedNodeProvider.SelectedNodePromise.Resolve(NodeDeselectionReason.SelectedNewNode);
			}

			selectionPromise = new Deferred<NodeDeselectionReason>();

			focusCameraHandle.gameObject.SetActive(true);
			// This runs on resolve or reject, which makes IsSelected false and hides the focus
			// handle again.
			selectionPromise.Always(() =>
			{
				selectionPromise = null;
				focusCameraHandle.gameObject.SetActive(false);
			});

			// The subclass hook, the C# event and the signal all get the same promise, in that
			// order.
			OnSelected(selectionPromise);

			if (OnNodeSelected != null)
			{
				OnNodeSelected(this, selectionPromise);
			}

			signalNodeSelected.Fire(this, selectionPromise);
			return selectionPromise;
		}
		// Null tells the caller the node was not selectable.
		return null;
	}

	protected virtual void OnSelected(Deferred<NodeDeselectionReason> promiseSelected)
	{
	}

	//=========================================================================
	//= Private Events ========================================================
	//=========================================================================

	private void OnNodeLockedInternal()
	{
		if (lensUnselectableLocked == null)
		{
			lensUnselectableLocked = RequestMakeNodeUnselectable();
		}
		ReportNodeChangedState();
	}
	/// <summary>
	/// Finishing the lock lens makes the node selectable again, unless other unselectable lenses
	/// are still alive.
	/// </summary>
	private void OnNodeUnlockedInternal()
	{
		if (lensUnselectableLocked != null)
		{
			lensUnselectableLocked.Finish();
			lensUnselectableLocked = null;
		}
		ReportNodeChangedState();
	}
	private void OnNodeVisitedInternal()
	{
		ReportNodeChangedState();
	}
	private void OnNodeCompletedInternal()
	{
		ReportNodeChangedState();
	}

	private void ReportNodeChangedState()
	{
		// While the debug provider skips queued actions, no queue is built and listeners receive
		// null.
		QueueablePriorityActionQueue actionQueue = null;
		if (debugProvider == null || !debugProvider.IsSkippingQueuedActions)
		{
			int priority;
			// A fresh priority is popped for every state change, so each change gets its own queue
			// slot in the parent.
			priority = priorityProvider.PopNextNodeActionPriority();

			actionQueue = new QueueablePriorityActionQueue(string.Format("node_queue_{0} : {1}-{2}", node.State, node.ParentZoneId, node.Id), priority);
			SimplePrioritizedAction actionFocus = new SimplePrioritizedAction(string.Format("focus_node:{0}", node.Id), 1000);
			// The focus action scrolls to the node and finishes once the scroll promise settles,
			// whether it succeeds or fails.
			actionFocus.OnStart += () =>
			{
				IPromise scrollPromise = scrollingController.AutoScrollTo(node);
				scrollPromise.Always(actionFocus.Finish);
			};
			actionQueue.Enqueue(actionFocus);
		}

		// Listeners get the queue before it is handed to the parent, so they can enqueue their own
		// actions after the focus action.
		OnNodeStateChanged?.Invoke(actionQueue, node.State);
		// Locked and UnlockedVisited raise only OnNodeStateChanged; the unlock and complete events
		// fire only for their matching states.
		switch (node.State)
		{
			case WorldMapNodeState.Locked:
				break;
			case WorldMapNodeState.UnlockedUnvisited:
				OnNodeUnlocked?.Invoke(actionQueue);
				break;
			case WorldMapNodeState.UnlockedVisited:
				break;
			case WorldMapNodeState.Complete:
				OnNodeCompleted?.Invoke(actionQueue);
				break;
		}

		if (actionQueue != null)
		{
			// Enqueued last so the parent receives the queue with everything listeners added.
			parentActionQueue.Enqueue(actionQueue);
		}
	}

	//=========================================================================
	//= Event Handlers ========================================================
	//=========================================================================

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{

		Snitch.Log("BaseNode::OnPointerDown");
		// Pointer down only arms the press; selection waits for the matching pointer up.
		if (!pointerDownOnNode)
			pointerDownOnNode = true;

	}

	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		Snitch.Log("BaseNode::OnPointerUp");
		if (pointerDownOnNode)
		{
			pointerDownOnNode = false;
			OnNodePressed();
		}
	}

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		Snitch.Log("BaseNode::OnBeginDrag");
		// Starting a drag disarms the press, and the touch is forwarded to the drag handler.
		if (pointerDownOnNode)
			pointerDownOnNode = false;

		dragHandler.HandleGUITouch(eventData);
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
	}

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		Snitch.Log("BaseNode::OnEndDrag");
	}
}
