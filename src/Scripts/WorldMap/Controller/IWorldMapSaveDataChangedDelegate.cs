/// <summary>
/// Callback that signals world map save data has become dirty.
/// </summary>
public interface IWorldMapSaveDataChangedDelegate {

	void SaveDataMadeDirty();
}
