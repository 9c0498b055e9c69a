using UnityEngine;
using Zenject;

// The player-data services as the program's own installers bind them (the start scene's MMMStartSceneInstaller, under it the bootstrap's RenroRiaBootstrapInstaller and tutorial installer), without starting the scenes.
public static class PlayerDataBoot
{
    public static DiContainer Start()
    {
        DiContainer start = new DiContainer();
        Install(start, new GameObject("SceneStart").AddComponent<MMMStartSceneInstaller>());
        DiContainer bootstrap = new DiContainer(start);
        Install(bootstrap, new GameObject("SceneBootstrap").AddComponent<RenroRiaBootstrapInstaller>());
        Install(bootstrap, Resources.Load<ScriptableObjectInstaller>("Installers/TutorialInstaller"));
        return bootstrap;
    }

    private static void Install(DiContainer container, IInstaller installer)
    {
        container.Inject(installer);
        installer.InstallBindings();
    }
}
