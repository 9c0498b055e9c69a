using DALRARA.SwitchBlade.Util.Lenses;

namespace DALRARA.SwitchBlade.Util {
	public interface IPauseGameService {
		IDestructibleLens PauseGame();
	}
}
