using UnityEngine;

namespace DALRARA.SwitchBlade.Util
{
	public enum ScrollAgentInputParadigm
	{
		TouchScreen,
		MouseAndKeyboard
	}

	public interface IScrollAgentConfigurationService
	{
		float TranslationDeceleration { get; }
		Vector2 FocusAnchorPoint { get; }
		bool HardClamp { get; }
		bool PermitPanning { get; }
		bool PermitZooming { get; }
		bool PermitHorizontalLock { get; }
		bool PermitVerticalLock { get; }
		bool UseDragThreshold { get; }
		ScrollAgentInputParadigm InputParadigm { get; }
	}
}
