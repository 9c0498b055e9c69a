using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AssetBundles;

public class MMMAnnouncementDatabase
{
	public const string ResourcesDirectory = "ScriptableObjects/Announcements";

	public MMMAnnouncementDatabase([SwitchBladeInjectOptional] LiveOpsPayloadCollection livePayloads = null)
	{
		Announcements = LiveOpsPayloadUtility.LoadFromResourcesAndBundles<MMMLiveOpsAnnouncement>(ResourcesDirectory, livePayloads);
	}

	public List<MMMLiveOpsAnnouncement> Announcements { get; private set; }
}
