/*
 * Registers one shared CombatCharacterSelectionUI factory for the selection UI.
 */
using Zenject;

public class MatchSelectionUIInstaller : MonoInstaller<MatchSelectionUIInstaller>
{
	public override void InstallBindings()
	{
		Container.Bind<CombatCharacterSelectionUI.Factory>().AsSingle();
	}
}
