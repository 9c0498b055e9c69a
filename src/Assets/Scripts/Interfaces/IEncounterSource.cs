/// <summary>
/// The game mode, and the scenes to advance to or abort to, for an encounter.
/// </summary>
public interface IEncounterSource
{
    GameMode GameMode { get; }

    RenroRiaSceneSetting SceneToAdvanceTo { get; }
    RenroRiaSceneSetting SceneToAbortTo { get; }
}
