/*
 * Drives the two arrows that move the player to the next or previous world map zone. Both arrows
 * start hidden on initialization. When a zone finishes transitioning in, the controller finds that
 * zone's index in the world map's zone list. From that index it sets each arrow's lock and active
 * state, based on whether a neighbouring zone exists and whether the current zone's last node is
 * complete. Show and hide calls set an arrow's activation percent, and a debug override forces
 * both arrows open.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;



public class WorldMapAdvanceZoneIndicatorController : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private MMMWorldMapAdvanceZoneIndicator nextIndicator;

    [SerializeField]
    private MMMWorldMapAdvanceZoneIndicator previousIndicator;

    [SwitchBladeInject]
    private ZoneTransitionInFinishedSignal signalZoneTransitionFinished;

    [SwitchBladeInject]
    private IWorldMapStructureProvider worldMap;

    #region Private Fields
    private bool debugOverride;
    #endregion

    #region Properties

    public bool IsNextZoneIndicatorEnabled
    {
        // Because && binds tighter than ||, this reads as (unlocked and visible) or debugOverride,
        // so the override enables the arrow even while it is hidden or locked.
        get { return !nextIndicator.IsLocked && nextIndicator.IsVisible || debugOverride; }
    }

    public bool IsPreviousZoneIndicatorEnabled
    {
        get { return !previousIndicator.IsLocked && previousIndicator.IsVisible || debugOverride; }
    }

    #endregion

    #region Messages
    protected override void Initialized()
    {
        SetNextZoneIndicatorHidden();
        SetPreviousZoneIndicatorHidden();

        signalZoneTransitionFinished += OnZoneTransitionFinished;
    }

    private void OnDestroy()
    {
        signalZoneTransitionFinished -= OnZoneTransitionFinished;
    }
    #endregion

    public void SetDebugOverride(bool setTo)
    {
        debugOverride = setTo;
    }

    #region Public Methods
    public void SetNextZoneIndicatorVisible(float t)
    {
        Initialize();

        nextIndicator.SetVisible(true);
        nextIndicator.SetActivationPercent(t);
    }

    public void SetNextZoneIndicatorHidden()
    {
        Initialize();

        nextIndicator.SetVisible(false);
        nextIndicator.SetActivationPercent(0f);
    }

    public void SetPreviousZoneIndicatorVisible(float t)
    {
        Initialize();

        previousIndicator.SetVisible(true);
        previousIndicator.SetActivationPercent(t);
    }

    public void SetPreviousZoneIndicatorHidden()
    {
        Initialize();

        previousIndicator.SetVisible(false);
        previousIndicator.SetActivationPercent(0f);
    }

    private void OnZoneTransitionFinished(MMMMapZone zone)
    {
        bool hasPreviousZone = false;
        bool hasNextZone = false;
        bool nextZoneUnlocked = false;

        // Example: with three zones and the current zone at index 2, there is a previous zone but
        // no next one, so the next arrow is deactivated; a zone not found in the list leaves both
        // flags false and hides both arrows unless debugOverride is set.
        int zoneIndex = -1;
        for (int i = 0; i < worldMap.Zones.Count; ++i)
        {
            MMMMapZone mapZone = worldMap.Zones[i];
            if (mapZone == zone)
            {
                zoneIndex = i;

                if (i > 0)
                {
                    hasPreviousZone = true;
                }

                if (i < worldMap.Zones.Count - 1)
                {
                    hasNextZone = true;

                    // The next zone counts as unlocked only when this zone's last node is
                    // complete, so a zone with no nodes never unlocks the next one.
                    if (zone.Nodes.Count > 0)
                    {
                        MMMMapNode lastNode = zone.Nodes[zone.Nodes.Count - 1];
                        if (lastNode.State == WorldMapNodeState.Complete)
                        {
                            nextZoneUnlocked = true;
                        }
                    }
                }
                break;
            }
        }

        SetLockOnPreviousZoneIndicator(hasPreviousZone || debugOverride);
        SetLockOnNextZoneIndicator(hasNextZone || debugOverride, nextZoneUnlocked || debugOverride);
    }

    public void SetLockOnNextZoneIndicator(bool hasNextZone, bool nextZoneUnlocked)
    {
        nextIndicator.SetLocked(!nextZoneUnlocked);
        nextIndicator.gameObject.SetActive(hasNextZone);
    }

    public void SetLockOnPreviousZoneIndicator(bool hasPreviousZone)
    {
        previousIndicator.SetLocked(!hasPreviousZone);
        previousIndicator.gameObject.SetActive(hasPreviousZone);
    }
    #endregion
}
