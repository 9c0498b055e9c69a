/*
 * Loading placeholder that scrolls ToModulate horizontally by cycling its pivot x, restarting the
 * cycle each time the object is enabled.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class ShopFeatureLoading : MonoBehaviour, IFinishableRectContent
{
	public RectTransform ToModulate;
	public float ModulateVelocityX;
	
	float timestamp;
	
	[SwitchBladeInject] PoolingService pool;
	
	public RectTransform RectContents
	{
		get
		{
			return GetComponent<RectTransform>();
		}
	}
	
	public void Finish()
	{
		pool.Release(this);
	}
	
	void OnEnable()
	{	
		timestamp = Time.time;
	}
	
	void LateUpdate()
	{
		// Elapsed time times velocity, wrapped by the remainder: velocity 0.5 after 3 seconds
		// gives 1.5 % 1 = 0.5.
		var offset_x = (ModulateVelocityX * ( Time.time - timestamp ) % 1f);
		ToModulate.pivot = new Vector2( offset_x, ToModulate.pivot.y );
	}
}
