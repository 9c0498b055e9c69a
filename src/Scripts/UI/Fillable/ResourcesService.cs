using UnityEngine;

public class ResourcesService : MonoBehaviour
{
	public float MinimumInterval = 5f;

	private bool requested;
	private float lastUnload = float.NegativeInfinity;

	public void RequestUnloadUnusedAsset()
	{
		requested = true;
	}

	private void Update()
	{
		if (requested && Time.realtimeSinceStartup - lastUnload >= MinimumInterval)
		{
			requested = false;
			lastUnload = Time.realtimeSinceStartup;
			Resources.UnloadUnusedAssets();
		}
	}
}
