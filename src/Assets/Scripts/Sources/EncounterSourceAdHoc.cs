/// <summary>
/// Holds the scenes an encounter moves to on advancing or aborting and reports the ad hoc game
/// mode; both targets stay settable after construction.
/// </summary>
public class EncounterSourceAdHoc : IEncounterSource {
    public EncounterSourceAdHoc(RenroRiaSceneSetting sceneToAdvanceTo, RenroRiaSceneSetting sceneToAbortTo) {
        SceneToAdvanceTo = sceneToAdvanceTo;
        SceneToAbortTo = sceneToAbortTo;
    }

    public GameMode GameMode { get { return GameMode.AdHoc; } }

    public RenroRiaSceneSetting SceneToAdvanceTo { get; set; }

    public RenroRiaSceneSetting SceneToAbortTo { get; set; }
}
