/// <summary>
/// Supplies the world map's planetary, planetary-focus and node camera handles.
/// </summary>
public interface IWorldMapCameraHandleProvider {

	WorldMapPlanetaryCamera PlanetaryCameraHandle { get; }

	WorldMapPlanetaryCamera PlanetaryFocusCameraHandle { get; }

	InteractiveCamera NodeCameraHandle { get; }
}
