using Zenject;

public class ActionResponderSystemBaseInstaller : Installer<ActionResponderSystemBaseInstaller>
{
	public override void InstallBindings()
	{
		Container.Bind<IActionResponder>().FromComponentSibling();
	}
}
