using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public class CombatPauseGameService : SwitchBladeInitializableBehaviour, IPauseGameService
{
	[SwitchBladeInject]
	TimeDilationManager timeDilationManager;

	readonly LensManager<Lens> pauseLenses = new LensManager<Lens>();

	public bool CombatPaused
	{
		get { return pauseLenses.Lenses.Count > 0; }
	}

	public IDestructibleLens PauseGame()
	{
		Lens lens = pauseLenses.CreateLens();
		IDestructibleLens timeLens = timeDilationManager.PauseGame();
		lens.Always(timeLens.Finish);
		return lens;
	}
}
