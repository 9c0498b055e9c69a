public abstract class TutorialBeg
{
}

public class TutorialBegNavigateToScene : TutorialBeg
{
	public TutorialBegNavigateToScene(RenroRiaSceneSetting scene)
	{
		Scene = scene;
	}

	public RenroRiaSceneSetting Scene { get; private set; }
}

public class TutorialBegNavigateToMenuTab : TutorialBeg
{
	public TutorialBegNavigateToMenuTab(NavigablePanelScriptable tab)
	{
		Tab = tab;
	}

	public NavigablePanelScriptable Tab { get; private set; }
}

public class TutorialBegOpenCrystal : TutorialBeg
{
	public TutorialBegOpenCrystal(string crystalBaseId)
	{
		CrystalBaseId = crystalBaseId;
	}

	public string CrystalBaseId { get; private set; }
}

public class TutorialBegEquipNumCharacters : TutorialBeg
{
	public TutorialBegEquipNumCharacters(int numberOfCharactersToEquip)
	{
		NumberOfCharactersToEquip = numberOfCharactersToEquip;
	}

	public int NumberOfCharactersToEquip { get; private set; }
}

public class TutorialBegCompleteWorldMapEncounter : TutorialBeg
{
	public TutorialBegCompleteWorldMapEncounter(string galaxyId, string zoneId, string nodeId)
	{
		GalaxyId = galaxyId;
		ZoneId = zoneId;
		NodeId = nodeId;
	}

	public string GalaxyId { get; private set; }
	public string ZoneId { get; private set; }
	public string NodeId { get; private set; }
}

public class TutorialBegUnlockWorldMapZone : TutorialBeg
{
	public TutorialBegUnlockWorldMapZone(string galaxyId, string zoneId)
	{
		GalaxyId = galaxyId;
		ZoneId = zoneId;
	}

	public string GalaxyId { get; private set; }
	public string ZoneId { get; private set; }
}
