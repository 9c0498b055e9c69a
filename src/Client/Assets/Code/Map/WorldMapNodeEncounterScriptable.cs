/*
 * Encounter asset placed on a hex. It holds enemy templates, a difficulty level, scripting and
 * background references, optional reward overrides and dialogue ids. Its Id is the asset name
 * through the base class. NodeRewardGenerator reads its enemies, difficulty and reward fields.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

/// <summary>
/// We can place this onto a world map hex and this encounter will be instantiated on that hex when we create the level
/// </summary>
[CreateAssetMenu(menuName = "World Map/Node - Encounter")]
public class WorldMapNodeEncounterScriptable : BaseWorldMapNodeScriptable
{
    /// <summary>
    /// Passed with each enemy template to the recipe factory in NodeRewardGenerator; the resulting
    /// recipe levels set the currency and XP.
    /// </summary>
    [SerializeField]
    private float difficultyLevel;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
    private List<CombatCharacterInstanceTemplateScriptable> enemyInstances;

    [SerializeField]
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets/Resources/ScriptableObjects/Encounter/EncounterScripting")]
    public EncounterScriptingScriptable EncounterScriptingScriptable;

    [Space(5)]
    [Header("Assets")]
    [SerializeField]
    [AssetType(typeof(Sprite))]
    public WeakAssetReference areaBackgroundSprite;

    /// <summary>
    /// If a first-time reward is null, the repeat override, and then the zone reward, is used even
    /// on a first clear.
    /// </summary>
    [Space(5)]
    [Header("Rewards")]
    [SerializeField]
    public LotteryRewardsScriptable FirstTimeLotteryReward;
    [SerializeField]
    public FixedRewardsScriptable FirstTimeFixedReward;

    /// <summary>
    /// A null override falls back to the zone's reward of the same kind.
    /// </summary>
    [Space(5)]
    [SerializeField]
    public LotteryRewardsScriptable RepeatOverrideLotteryReward;
    [SerializeField]
    public FixedRewardsScriptable RepeatOverrideFixedReward;

    [Space(5)]
    [Header("Dialogue")]
    [SerializeField]
    private string startCombatDialogId;
    [SerializeField]
    private string winCombatDialogId;
    [SerializeField]
    private string nodeUnlockedDialogId;

    /// <summary>
    /// The placeholder text stays in place until the asset is given a real id.
    /// </summary>
    [SerializeField]
    public string localizedEncounterID = "[PLEASE ADD LOCALIZED ENCOUNTER ID]";

    public float DifficultyLevel
    {
        get
        {
            return difficultyLevel;
        }
    }

    /// <summary>
    /// Copies into a new list on every read, so callers can change the returned list without
    /// altering the serialized one; the template objects themselves are shared.
    /// </summary>
    public IList<CombatCharacterInstanceTemplateScriptable> EnemyInstances
    {
        get
        {
            List<CombatCharacterInstanceTemplateScriptable> toReturn = new List<CombatCharacterInstanceTemplateScriptable>();
            foreach (CombatCharacterInstanceTemplateScriptable template in this.enemyInstances)
            {
                toReturn.Add(template);
            }
            return toReturn;
        }
    }

    public string StartCombatDialogId
    {
        get
        {
            return this.startCombatDialogId;
        }
    }

    public string WinCombatDialogId
    {
        get
        {
            return this.winCombatDialogId;
        }
    }

    public string NodeUnlockedDialogId
    {
        get
        {
            return this.nodeUnlockedDialogId;
        }
    }
}
