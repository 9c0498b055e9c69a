using UnityEngine;
using DALRARA.SwitchBlade.Util;

/// <summary>
/// One world map zone: its ordered nodes, node spacing curve, background prefab reference, rewards
/// and encounter environment.
/// </summary>
[CreateAssetMenu( menuName = "World Map/Zone")]
public class WorldMapZoneScriptable : ScriptableObject
{
    [SerializeField]
    private AnimationCurve offsetCurve;

    [SerializeField]
    [AssetType(typeof(ZoneBackground))]
    private WeakAssetReference prefabBackground;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private LotteryRewardsScriptable zoneLotteryReward;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private FixedRewardsScriptable zoneFixedReward;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private EnvironmentScriptable zoneEnvironment;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private BaseWorldMapNodeScriptable[] nodes;

    #region Public Properties

    /// <summary>
    /// The unique string ID associated with this zone.
    /// </summary>
    public string FileId
    {
        get
        {
            // The ID is the asset's object name, so renaming the asset changes the ID, and two
            // zone assets with the same name share one.
            return name;
        }
    }

    /// <summary>
    /// The unique string ID associated with this zone.
    /// </summary>
    public string Id
    {
        get
        {
            // Id and FileId always return the same value.
            return FileId;
        }
    }

    /// <summary>
    /// Defines the offsets between each node.
    /// </summary>
    public AnimationCurve OffsetCurve
    {
        get
        {
            return offsetCurve;
        }
    }

    /// <summary>
    /// Reference which can be used to load the background prefab that zone lives in.
    /// </summary>
    public IWeakAssetReference PrefabBackgroundAssetReference
    {
        get
        {
            return prefabBackground;
        }
    }

    /// <summary>
    /// The nodes within the zone.
    /// </summary>
    public BaseWorldMapNodeScriptable[] Nodes
    {
        // Returns the serialized array itself, so any change a caller makes alters this asset's
        // data.
        get
        {
            return nodes;
        }
    }

    /// <summary>
    /// The unique lottery rewards which can be obtained in the zone.
    /// </summary>
    public ILotteryRewards ZoneLotteryReward
    {
        // Unity does not serialize interface-typed fields, so the fields keep the concrete asset
        // types and these properties expose only the interfaces.
        get { return zoneLotteryReward; }
    }

    /// <summary>
    /// The unique fixed reward(s) player will get after completing the last node in the zone.
    /// </summary>
    public IFixedRewards ZoneFixedReward
    {
        get { return zoneFixedReward; }
    }

    /// <summary>
    /// The unique encounter environment that is to be used for all encounters
    /// in the zone.
    /// </summary>
    public IEncounterEnvironment ZoneEnvironment
    {
        get { return zoneEnvironment; }
    }

    #endregion
}
