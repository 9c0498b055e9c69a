/*
 * Replaces the next encounter with one built in the Inspector. On Start, the injected factory
 * builds the encounter from the four serialized scriptable assets, stores it as pending, and then
 * loads the match scene. Zenject must inject the fields before Start runs.
 */
using UnityEngine;
using Zenject;

public class CombatEncounterOverride : MonoBehaviour
{
    [Inject]
    PendingEncounterManager pendingEncounter;
    [Inject]
    Inventory inventory;
    [Inject]
    RenroRiaSceneDatabase sceneDatabase;
    [Inject]
    CombatCharacterInstanceRecipe.FactoryFromInventoryCharacter characterRecipeFactory;
    [Inject]
    EncounterFactoryDefault encounterFactory;


    [SerializeField]
    private FixedRewardsScriptable fixedRewardScriptable;
    [SerializeField]
    private LotteryRewardsScriptable lotteryRewardScriptable;
    [SerializeField]
    private EnvironmentScriptable environmentScriptable;
    [SerializeField]
    private EncounterScriptingScriptable encounterScripting;

    [Inject] private ZenjectSceneLoader sceneLoader;

    void Start()
    {
        // The encounter is registered as pending before the scene load begins.
        pendingEncounter.SetPendingEncounter(CreateEncounter());
        sceneLoader.LoadScene("SceneMatchGame");
    }

    IEncounterInstance CreateEncounter()
    {
        // Logging the GameObject name shows which object overrode the encounter.
        Snitch.Log("CombatEncounterOverride: Encounter Overridden by: " + gameObject.name);

        IEncounterInstance encounterInstance = encounterFactory.Create(
            environmentScriptable,
            encounterScripting,
            fixedRewardScriptable,
            lotteryRewardScriptable
            );

        return encounterInstance;
    }
}
