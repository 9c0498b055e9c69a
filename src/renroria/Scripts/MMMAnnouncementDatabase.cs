using System.Collections.Generic;
using System.Linq;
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

	public MMMLiveOpsAnnouncement GetAnnouncement(string id)
	{
		return Announcements.FirstOrDefault(a => a.Id == id);
	}
}
