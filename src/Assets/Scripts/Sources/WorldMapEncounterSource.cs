public class WorldMapEncounterSource : IEncounterSource {
    public WorldMapEncounterSource(GameMode gameMode, string galaxyId, string zoneId, string nodeId, RenroRiaSceneSetting sceneToAdvanceTo, RenroRiaSceneSetting sceneToAbortTo) {
        GameMode = gameMode;
        GalaxyId = galaxyId;
        ZoneId = zoneId;
        NodeId = nodeId;
        SceneToAdvanceTo = sceneToAdvanceTo;
        SceneToAbortTo = sceneToAbortTo;
    }

    public GameMode GameMode { get; private set; }

    public string GalaxyId { get; private set; }

    public string ZoneId { get; private set; }

    public string NodeId { get; private set; }

    public RenroRiaSceneSetting SceneToAdvanceTo { get; set; }

    public RenroRiaSceneSetting SceneToAbortTo { get; set; }
}
