/*
 * Turns Unity pointer events on the grid into tile drags and swaps, keeping one CellTouchInfo per
 * pointer id in a CellTouchManager. A press over a cell with a tile registers that info. Starting
 * a drag locks the tile through lenses and raises the pick-up event, each drag step retargets to
 * the cell under the pointer, and every frame Update asks the grid movement manager to move each
 * touch toward its target. Releasing or forcing an end drops the tile, releases its locks, removes
 * the info and schedules one delayed grid match.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    //Handles our touch events on the grid
    public class CellDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IInitializePotentialDragHandler
    {
        //How far we need to be in the adjacent cell to start swapping
        private const float cellSwapPadding = 0.1f;
        /// <summary>
        /// Created in Start; any handler or promise request that runs before Start would find it
        /// null.
        /// </summary>
        private CellTouchManager touchManager;
        [SwitchBladeInject] private IGridMovementManager gridMovementManager;
        [SwitchBladeInject] private IGridMatcher gridMatcher;
        /// <summary>
        /// Limits the cell raycast in GetCellAtPointEventData to these layers.
        /// </summary>
        [SerializeField] private LayerMask cellLayerMask;

        // Next time to try to start a match again. This vastly reduces the amount
        // of match attemps significantly when user dragging around chains and tapping them.
        private float NextTileMatchTimestamp;
        /// <summary>
        /// Time.time as of the end of the previous Update; comparing it with NextTileMatchTimestamp
        /// tells whether a scheduled match is still pending (Last &lt; Next) and makes the match
        /// fire in exactly one frame.
        /// </summary>
        private float LastTimestamp;
        
        /// <summary>
        /// Shared by all callers until resolved, so several requests during the same wait get the
        /// same promise.
        /// </summary>
        private Deferred currentTouchDonePromise;
        private Deferred currentTouchStartedPromise;

        public delegate void CellPickedUp (CellTouchInfo touchInfo);
        /// <summary>
        /// Initialised with empty handlers so they can be raised without any subscribers.
        /// </summary>
        public event CellPickedUp CellPickedUpHandler = touchInfo => {};
        
        public delegate void CellDropped(CellTouchInfo touchInfo, CellDroppedReason cellDroppedReason);
        public event CellDropped CellDroppedHandler = (touchInfo, cellDroppedReason) => {};

        public delegate void CellContentSwapped(Cell sourceCell, Cell targetCell);
        public event CellContentSwapped CellContentSwapHandler = (a, b) => {};

        public void Start()
        {
            touchManager = new CellTouchManager();
        }

        /// <summary>
        /// StartCoroutine runs TouchesDone up to its first yield at once, so with no touches
        /// present the returned promise is already resolved on return.
        /// </summary>
        public IPromise RequestTouchDonePromise()
        {
            //If the promise is null or it was resolved, create a new clean one
            if (currentTouchDonePromise == null || currentTouchDonePromise.IsResolved())
            {
                currentTouchDonePromise = new Deferred();

                StartCoroutine(TouchesDone(currentTouchDonePromise));
            }
            return currentTouchDonePromise;
        }

        public IPromise RequestTouchStartedPromise()
        {
            //If the promise is null or it was resolved, create a new clean one
            if (currentTouchStartedPromise == null || currentTouchStartedPromise.IsResolved())
            {
                currentTouchStartedPromise = new Deferred();
                StartCoroutine(TouchesStarted(currentTouchStartedPromise));
            }

            return currentTouchStartedPromise;
        }
        /// <summary>
        /// Coroutine to resolve a TouchesDone promise, when all touches are over
        /// </summary>
        public IEnumerator TouchesDone(Deferred resolveWhenDone)
        {
            while (touchManager.TouchExist())
            {
                yield return null;
            }

            resolveWhenDone.Resolve();
        }

        /// <summary>
        /// Coroutine to resolve a TouchesStarted promise, when any touches start
        /// </summary>
        public IEnumerator TouchesStarted(Deferred resolveWhenDone)
        {
            while (!touchManager.TouchExist())
            {
                yield return null;
            }

            resolveWhenDone.Resolve();
        }

        #region Unity Loop Functionality

        /// <summary>
        /// Exposed unity loop for the drag handler
        /// </summary>
        public void Update()
        {
            // Retries the move for every active touch each frame, so a target the movement manager
            // refused keeps being requested until the pointer retargets or the touch ends.
            foreach (var touch in touchManager.TouchInfoForID)
            {
                TryExecuteMoveRequest(touch.Value);
            }
            //run a match once the delay after the last dropped touch has passed
            if (LastTimestamp < NextTileMatchTimestamp && Time.time >= NextTileMatchTimestamp)
            {
                // Example: a drop at 5.00 with LastTimestamp 4.98 and no pending match sets
                // NextTileMatchTimestamp to 5.10. A frame at 5.05 does nothing, the frame at 5.12
                // (Last 5.05) matches, and later frames see Last 5.12 >= Next, so it does not
                // repeat. With both fields at their initial 0, nothing runs.
                gridMatcher.MatchTiles();
            }

            LastTimestamp = Time.time;
        }

        /// <summary>
        /// Try to execute a move request (swap) from one cell to another.
        /// For a swap to be executed, we need the CellTouchInfo object to signify
        /// whether there is a valid target cell, and the source cell is not the same
        /// as the target cell. The actual swap execution is delegated to the gridMovementManager
        /// service.
        /// </summary>
        private bool TryExecuteMoveRequest(CellTouchInfo touchInfo)
        {
            if (touchInfo.TargetCell != null)
            {
                if (touchInfo.TargetCell != touchInfo.CurrentCell)
                {
                    // RequestMove gets the touch's current and target cells; a null result, tested
                    // through Unity's object truthiness, leaves the touch unchanged and returns
                    // false.
                    var returnCell = gridMovementManager.RequestMove(touchInfo.CurrentCell, touchInfo.TargetCell);
                    if (returnCell)
                    {
                        // The swap event gets the pre-move current cell. CurrentCell then becomes
                        // the returned cell, whose setter finishes the old selected lens and
                        // creates one on the new cell.
                        CellContentSwapHandler(touchInfo.CurrentCell, touchInfo.TargetCell);
                        touchInfo.CurrentCell = returnCell;
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region EndTouch Functionality
        /// <summary>
        /// Force end all touches to end.
        /// </summary>
        public void EndAllTouches()
        {
            //Create writable list of touch keys
            var touchKeysList = new List<int>();
            // Keys are copied first because EndTouch deregisters each touch, which would change
            // the collection while it was being enumerated.
            foreach (var key in touchManager.TouchInfoForID.Keys)
            {
                touchKeysList.Add(key);
            }

            //Iterate on that list and end each touch forcefully
            foreach (var touchID in touchKeysList)
            {
                EndTouch(touchID, false, CellDroppedReason.ForcedEnd);
            }
        }
        /// <summary>
        /// End a touch doing all necessary state changes
        /// </summary>
        /// <param name="touchID"></param>
        public void EndTouch(int touchID, bool finishSwap = false, CellDroppedReason reason = CellDroppedReason.UserEnd)
        {
            var touchInfo = touchManager.GetTouchInfo(touchID);

            if (touchInfo != null)
            {
                // finishSwap makes one last move attempt toward the target before the drop is
                // reported.
                if (finishSwap)
                {
                    TryExecuteMoveRequest(touchInfo);
                }
                if (CellDroppedHandler != null)
                {
                    CellDroppedHandler(touchInfo, reason);
                }
                // Lenses are finished in reverse order of acquisition, so the cascade lock added
                // in BeginCellDrag is released before the match lock.
                for (var i = touchInfo.LockLenses.Count - 1; i >= 0; i--)
                {
                    touchInfo.LockLenses[i].Finish();
                }

                touchManager.DeregisterTouchInfo(touchID);

                // Only schedules a match when none is pending, so later drops inside the window
                // don't push it back; cellSwapPadding is used here as a delay in seconds.
                if (LastTimestamp >= NextTileMatchTimestamp) {
                    NextTileMatchTimestamp = Time.time + cellSwapPadding;
                }
            }
        }

        #endregion

        #region IInitializePotentialDragHandler implementation

        /// <summary>
        /// Runs on press: records the cell under the pointer as drag start and target, but only if
        /// it holds a tile. CurrentCell stays null until BeginCellDrag, which OnPointerClick uses
        /// to recognise a press that never became a drag. ReplaceTouchInfo overwrites any earlier
        /// info for the same pointer id.
        /// </summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            var cell = GetCellAtPointEventData(eventData);
            if (cell != null)
            {
                var tile = cell.CellTile;
                if (tile != null)
                {
                    var touchInfo = new CellTouchInfo();
                    touchInfo.DragStart = cell;
                    touchInfo.TargetCell = cell;
                    touchInfo.GrabbedTile = tile;
                    var pointerId = eventData.pointerId;
                    touchManager.ReplaceTouchInfo(pointerId, touchInfo);
                }
            }
        }

        #endregion

        #region IBeginDragHandler implementation

        /// <summary>
        /// Picks the tile up, then handles the first drag position immediately.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            BeginCellDrag(eventData);
            CellDrag(eventData);
        }

        #endregion


        #region IDragHandler implementation

        public void OnDrag(PointerEventData eventData)
        {
            // A drag with no touch info, for instance after EndAllTouches, is re-initialised from
            // the pointer's current position, so the drag starts from the cell under it now.
            if (!touchManager.HasTouchInfo(eventData.pointerId))
            {
                OnInitializePotentialDrag(eventData);
                BeginCellDrag(eventData);
            }

            CellDrag(eventData);
        }

        private void BeginCellDrag(PointerEventData eventData)
        {
            var pointerId = eventData.pointerId;
            if (touchManager.HasTouchInfo(pointerId))
            {
                var touchInfo = touchManager.GetTouchInfo(pointerId);
                var cell = GetCellAtPointEventData(eventData);
                if (touchInfo != null && cell != null)
                {
                    // The tile comes from DragStart, not GrabbedTile; the cell under the pointer
                    // only has to be non-null.
                    var tile = touchInfo.DragStart.CellTile;
                    if (tile != null)
                    {
                        var matchLens = tile.RequestLockMatchLens();
                        var cascadeLens = tile.RequestLockCascadeLens();

                        // Setting CurrentCell creates the selected lens on the start cell before
                        // the locks are stored and listeners are told of the pick-up.
                        touchInfo.CurrentCell = touchInfo.DragStart;
                        touchInfo.LockLenses.Add(matchLens);
                        touchInfo.LockLenses.Add(cascadeLens);
                        CellPickedUpHandler(touchInfo);
                    }
                }
            }
        }
        private void CellDrag(PointerEventData eventData) {
            if (touchManager.HasTouchInfo(eventData.pointerId))
            {
                Cell cell = GetCellAtPointEventData(eventData);

                CellTouchInfo touchInfo = touchManager.GetTouchInfo(eventData.pointerId);
                if (cell != null)
                {
                    //Raycast valid cells
                    Vector3 pointWorldPosition = eventData.pressEventCamera.ScreenToWorldPoint(
                                                     new Vector3(eventData.position.x, eventData.position.y,
                                                         eventData.pointerCurrentRaycast.worldPosition.z - eventData.pressEventCamera.transform.position.z));
                    //Check if we are swapping to the target cell - offset by its size
                    Vector2 offsetFromCenter = touchInfo.TargetCell.GetPositionInCell(pointWorldPosition) - new Vector2(0.5f, 0.5f);
                    // Offsets are measured from the target cell's centre, taken as (0.5, 0.5) in
                    // GetPositionInCell's result; the depth passed to ScreenToWorldPoint is the
                    // raycast hit's z relative to the camera.
                    float absX = Mathf.Abs(offsetFromCenter.x);
                    float absY = Mathf.Abs(offsetFromCenter.y);
                    // largestRatio is how far past the half-width the dominant axis reaches
                    // (negative while inside). The return below keeps the current target until
                    // that overshoot beats the sideways offset less cellSwapPadding. Example:
                    // offset (0.55, 0.2) gives 0.05 < max(0, 0.1) and returns; (0.7, 0.2) gives
                    // 0.2 and proceeds; (0.55, 0.05) has threshold 0 and proceeds.
                    float largestRatio = Mathf.Max(absX, absY) - 0.5f;
                    float smallestRatio = Mathf.Min(absX, absY);
                    if ((smallestRatio < 0.5f) &&
                        (largestRatio < Mathf.Max(0, smallestRatio - cellSwapPadding)))
                    {
                        // Returning here also skips retargeting even when the raycast found a
                        // different cell.
                        return;
                    }
                    //see if we need to start a swap
                    if (touchInfo.TargetCell != cell)
                    {
                        // A new target is tried at once; if it is refused, Update keeps retrying
                        // it.
                        touchInfo.TargetCell = cell;
                        TryExecuteMoveRequest(touchInfo);
                    }
                }
            }
        }

        #endregion

        #region IEndDragHandler implementation

        public void OnEndDrag(PointerEventData eventData)
        {
            int pointerId = eventData.pointerId;
            if (touchManager.HasTouchInfo(pointerId))
            {
                CellTouchInfo touchInfo = touchManager.GetTouchInfo(pointerId);
                if (touchInfo != null)
                {
                    var swap = false;
                    Cell cell = GetCellAtPointEventData(eventData);
                    // Releasing over a different cell, or off the grid (null), retargets and asks
                    // EndTouch for a final move; a null target makes that attempt a no-op.
                    if (cell != touchInfo.TargetCell)
                    {
                        touchInfo.TargetCell = cell;
                        swap = true;
                    }
                    EndTouch(pointerId, swap, CellDroppedReason.UserEnd);
                }
            }
        }

        private Cell GetCellAtPointEventData(PointerEventData pointerEventData)
        {
            Cell cell = null;
            Camera pressEventCam = pointerEventData.pressEventCamera;
            // Casts a ray from the press camera through the pointer into 2D colliders on
            // cellLayerMask and returns the first hit, in array order, that has a Cell component,
            // or null.
            RaycastHit2D[] allHits = Physics2D.GetRayIntersectionAll(pressEventCam.ScreenPointToRay(pointerEventData.position),
                Mathf.Infinity, cellLayerMask);

            foreach (var hitInfo in allHits)
            {
                var img = hitInfo.collider.gameObject.GetComponent<Cell>();
                if (img != null)
                {
                    return img;
                }
            }

            return cell;
        }
        #endregion

        #region IPointerClickHandler implementation

        public void OnPointerClick(PointerEventData eventData)
        {
            // A press that was registered but never picked up (CurrentCell still null) is removed
            // here, since no drag end will remove it.
            var touchInfo = touchManager.GetTouchInfo(eventData.pointerId);
            if (touchInfo != null && touchInfo.CurrentCell == null)
            {
                touchManager.DeregisterTouchInfo(eventData.pointerId);
            }
            var cell = GetCellAtPointEventData(eventData);

            var dragDistance = Vector2.Distance(eventData.pressPosition, eventData.position);
            // Counts as a tap only when the pointer moved less than the event system's drag
            // threshold between press and release.
            if (EventSystem.current.pixelDragThreshold > dragDistance)
            {
                if (cell != null)
                {
                    cell.TapCell();
                }
            }
        }
        #endregion
    }
}
