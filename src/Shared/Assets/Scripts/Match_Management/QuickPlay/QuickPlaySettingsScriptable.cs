/*
 * Settings asset for quick play matches. It holds references to the character and environment
 * pools and the per-match lottery and fixed rewards, each exposed through a getter. It also holds
 * two reward multipliers.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Quick Play/Settings")]
public class QuickPlaySettingsScriptable : ScriptableObject {

    [Header("Pools")]

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private CombatCharacterInstancePoolScriptable characterPool;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private CombatEnvironmentPoolScriptable environmentPool;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private LotteryRewardsScriptable lotteryRewardsPerMatch;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private FixedRewardsScriptable fixedRewardsPerMatch;


    [Space(5)]
    [Header("Rewards")]

    [SerializeField]
    public float expMultiplier = 1f;

    [SerializeField]
    public float currencyMultiplier = 1f;


    // MARK: - Accessing information

    public CombatCharacterInstancePoolScriptable CharacterPool
    {
        get { return characterPool; }
    }

    public CombatEnvironmentPoolScriptable EnvironmentPool {
        get { return environmentPool; }
    }

    public LotteryRewardsScriptable LotteryRewardsPerMatch
    {
        get { return lotteryRewardsPerMatch; }
    }

    public FixedRewardsScriptable FixedRewardsPerMatch
    {
        get { return fixedRewardsPerMatch; }
    }
}
