/*
 * Input blocking is requested as a lens, and IsBlocking reports the current blocking state.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public interface IInputBlockingOverlay
{
	bool IsBlocking { get; }

	ILens RequestBlockInput();
}
