/// <summary>
/// Looks up the existing save record for a zone ID, or creates a new one.
/// </summary>
public interface IZonePersistence {
	
	WorldMapZoneSave GetExistingZoneSave (string zoneId);

	WorldMapZoneSave CreateZoneSave (string zoneId);
}
