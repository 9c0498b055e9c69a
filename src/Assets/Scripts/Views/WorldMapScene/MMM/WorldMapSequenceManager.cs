/*
 * Runs named world map sequences one at a time. Enqueueing creates an item and starts it at once
 * if nothing is executing and no suspend lens is held; otherwise the item waits in a list. Regular
 * items run before terminal ones, and each list runs in insertion order. An item's Finish resolves
 * its finish promise, which lets the queue start the next item. When nothing can start after a
 * completion, the queue finishes its input-blocking lens if one is held and raises
 * OnSequenceFinished.
 */
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.Lenses;

public class WorldMapSequenceItem : IWorldMapSequenceItem
{
    private Deferred promiseOnStart = new Deferred();
    private Deferred promiseOnFinish = new Deferred();

    private WorldMapSequenceQueue queue;

    /// <summary>
    /// Lets the finish promise resolve at most once, and stops Start from resolving the start
    /// promise after the item has already finished.
    /// </summary>
    private bool finished;

    public string ItemName { get; private set; }

    public WorldMapSequenceItem(string itemName, WorldMapSequenceQueue queue)
    {
        ItemName = itemName;
        this.queue = queue;
    }

    /// <summary>
    /// Promise which resolves when sequence starts.
    /// </summary>
    public IPromise PromiseOnStart
    {
        get
        {
            return promiseOnStart;
        }
    }

    /// <summary>
    /// Promise which resolves when sequence completes.
    /// </summary>
    public IPromise PromiseOnFinish
    {
        get
        {
            return promiseOnFinish;
        }
    }

    public void Finish()
    {
        if (!finished)
        {
            finished = true;
            promiseOnFinish.Resolve();
        }
    }
    
    public void Start()
    {
        if (!finished && promiseOnStart.IsPending())
        {
            promiseOnStart.Resolve();
        }
    }
}

public class WorldMapSequenceQueue
{
    public delegate void SequenceFinishedDelegate();
    public event SequenceFinishedDelegate OnSequenceFinished;

    private ILens blockInputLens;
    
    public bool IsExecuting { get { return currentlyExecutingItem != null; } }

    /// <summary>
    /// Only the regular list is checked, so this can be true while terminal items are still
    /// waiting.
    /// </summary>
    public bool IsFinished { get { return !IsExecuting && items.Count == 0; } }

    private List<WorldMapSequenceItem> items = new List<WorldMapSequenceItem>();
    private List<WorldMapSequenceItem> terminalItems = new List<WorldMapSequenceItem>();
    private WorldMapSequenceItem currentlyExecutingItem;

    private BooleanLensManager lensManagerSuspendQueue = new BooleanLensManager();

    public IWorldMapSequenceItem Enqueue(string itemName)
    {
        return EnqueueInternal(itemName, false);
    }

    public IWorldMapSequenceItem EnqueueTerminal(string itemName)
    {
        return EnqueueInternal(itemName, true);
    }

    private IWorldMapSequenceItem EnqueueInternal(string itemName, bool terminal)
    {
        WorldMapSequenceItem item = new WorldMapSequenceItem(terminal ? "terminal_" + itemName : itemName, this);
        if (terminal)
        {
            terminalItems.Add(item);
        }
        else
        {
            items.Add(item);
        }

        TryStartQueue();
        return item;
    }

    public ILens RequestSuspendExecution()
    {
        var lens = lensManagerSuspendQueue.CreateLens();
        // When the lens ends, the suspend state is checked again, so releasing the last lens
        // resumes the queue.
        lens.Always(() =>
        {
            UpdateSuspendState();
        });

        UpdateSuspendState();

        return lens;
    }

    private void UpdateSuspendState()
    {
        if (!lensManagerSuspendQueue.AnyLensesExist())
        {
            TryStartQueue();
        }
    }

    private bool TryStartQueue()
    {
        if (!IsExecuting && !lensManagerSuspendQueue.AnyLensesExist())
        {
            return TryStartNext();
        }

        return false;
    }

    private bool TryStartNext()
    {
        if (items.Count > 0 || terminalItems.Count > 0)
        {
            if (!lensManagerSuspendQueue.AnyLensesExist())
            {
                if (items.Count > 0)
                {
                    currentlyExecutingItem = items[0];
                    items.RemoveAt(0);
                }
                else
                {
                    // A terminal item is taken only when no regular item is waiting, so anything
                    // added with Enqueue during a sequence runs before every waiting terminal
                    // item.
                    currentlyExecutingItem = terminalItems[0];
                    terminalItems.RemoveAt(0);
                }

                currentlyExecutingItem.Start();

                currentlyExecutingItem.PromiseOnFinish.Always(() =>
                {
                    OnSequenceItemCompleted(currentlyExecutingItem);
                });

                return true;
            }
        }

        return false;
    }

    private void OnSequenceItemCompleted(WorldMapSequenceItem item)
    {
        currentlyExecutingItem = null;
        // The executing item is cleared first so the next one can start; the finish event fires
        // when both lists are empty, and also when a suspend lens is held at this moment.
        if (!TryStartNext())
        {
            if (blockInputLens != null)
            {
                blockInputLens.Finish();
                blockInputLens = null;
            }

            if (OnSequenceFinished != null)
            {
                OnSequenceFinished();
            }
        }
    }
}
