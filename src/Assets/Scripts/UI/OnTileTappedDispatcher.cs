/*
 * While enabled, counts taps reported by the tile manager and dispatches after tapsToDispatch
 * counted taps. With anyTile set every tap counts; otherwise only taps on tiles tagged tapTag
 * count.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;

public class OnTileTappedDispatcher : BaseDispatcher
{
    public bool anyTile;
    public TileTags tapTag;

    public int tapsToDispatch;
    private int tapsLeftForDispatch;

    [SwitchBladeInject]
    private MMMTileManager tileManager;

    /// <summary>
    /// Should this dispatch multiple actions after a number of dispatches
    /// or dispatch multiple actions whenever the given tag is hit
    /// </summary>
    public bool isUnlimited;

    protected override void Initialized()
    {
        base.Initialized();

        tapsLeftForDispatch = tapsToDispatch;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribes on every enable and unsubscribes on every disable, so taps made while
        // disabled are not counted.
        tileManager.OnTileTappedHandler += TileManager_OnTileTappedHandler;
    }

    private void OnDisable()
    {
        tileManager.OnTileTappedHandler -= TileManager_OnTileTappedHandler;
    }

    private void TileManager_OnTileTappedHandler(Tile tile)
    {
        var mTile = (MMMTile)tile;

        if (mTile.HasTag(tapTag) || anyTile)
        {
            tapsLeftForDispatch--;

            // With isUnlimited set, every counted tap dispatches and resets the count. Otherwise,
            // with tapsToDispatch 2, the second counted tap dispatches and the count restarts at
            // 2.
            if (tapsLeftForDispatch <= 0
                || isUnlimited)
            {
                Dispatch();

                tapsLeftForDispatch = tapsToDispatch;
            }
        }
    }
}
