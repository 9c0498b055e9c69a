namespace DALRARA.SwitchBlade.Util.SceneInfo {
	public interface ISceneInfo {
		string AssetPath { get; }
		string RuntimePath { get; }
	}
}
