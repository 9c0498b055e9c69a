public class TutorialRequirementCompleteWorldMapNodeDescriptor : BaseTutorialRequirementDescriptor
{
	public WorldMapGalaxyScriptable Galaxy;
	public WorldMapZoneScriptable Zone;
	public BaseWorldMapNodeScriptable Node;
}
