/*
 * Asset pairing a scene reference with a level id, loaded by RenroRiaSceneDatabase.
 */
using DALRARA.SwitchBlade.Util.SceneInfo;
using UnityEngine;

[CreateAssetMenu(menuName = "Setting/RenroRia Scene Setting")]
public class RenroRiaSceneSetting : ScriptableObject
{
	public SceneInfo Scene;
	public string LevelID;
}
