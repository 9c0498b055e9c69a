/*
 * Writes the current star tier as text. It subscribes to the provider once enabled and rewrites
 * the text on every tier update.
 */
using TMPro;
using UnityEngine;
using DALRARA.SwitchBlade;

public class StarTierListenerText : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject]
	private IStarTierProvider tierProvider;

	public TextMeshProUGUI Text;

	protected override void Initialized()
	{
		if (isActiveAndEnabled)
		{
			InitializedThenEnabled();
		}
	}

	protected override void InitializedThenEnabled()
	{
		tierProvider.OnTierUpdate += Configure;
		// Applies the current tier at once instead of waiting for the next event.
		Configure(tierProvider.Current);
	}

	void OnDisable()
	{
		tierProvider.OnTierUpdate -= Configure;
	}

	private void Configure(int withNumber)
	{
		Text.text = withNumber.ToString();
	}
}
