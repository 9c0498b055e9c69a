/*
 * Holds the scenes an encounter moves to on advancing or aborting and always reports the quick
 * play game mode; both scene targets can be reassigned after construction.
 */
using UnityEngine;

public class EncounterSourceQuickPlay : IEncounterSource {
    public EncounterSourceQuickPlay(RenroRiaSceneSetting sceneToAdvanceTo, RenroRiaSceneSetting sceneToAbortTo) {
        SceneToAdvanceTo = sceneToAdvanceTo;
        SceneToAbortTo = sceneToAbortTo;
    }

    public GameMode GameMode { get { return GameMode.QuickPlay; } }

    public RenroRiaSceneSetting SceneToAdvanceTo { get; set; }

    public RenroRiaSceneSetting SceneToAbortTo { get; set; }
}
