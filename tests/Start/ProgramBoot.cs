using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

// The program started as the host starts it (SceneStart, the online steps, the bootstrap), past the tutorial, up to its first game scene.
public static class ProgramBoot
{
    public static DiContainer ToMenu(string saveFolder)
    {
        Program.Setup(saveFolder);
        DebugLaunchConfig config = new DebugLaunchConfig { SaveProfileOption = DebugSaveProfileOption.StartAfterTutorial };
        new ZenjectSceneLoader(new DiContainer()).LoadSceneAsync("SceneStart", LoadSceneMode.Single,
            container => container.Bind<DebugLaunchConfig>().FromInstance(config).WhenInjectedInto(typeof(MMMStartSceneInstaller)));
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900);
        DiContainer menu = Scene("SceneMenu");
        PanelNavigationController navigation = menu.Resolve<PanelNavigationController>();
        Engine.RunUntil(() => navigation.NavOverlay != null && !navigation.NonInteractive, 300);
        return menu;
    }

    public static DiContainer Scene(string name)
    {
        SceneContext context = System.Array.Find(Object.FindObjectsOfType<SceneContext>(), c => c.gameObject.scene.name == name);
        return context == null ? null : context.Container;
    }
}
