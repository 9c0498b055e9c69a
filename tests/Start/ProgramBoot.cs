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

    // A plain start (no debug launch) on the stand-in's save folder, up to SceneMenu taking input.
    public static PanelNavigationController Start()
    {
        SceneManager.LoadScene("SceneStart");
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900);
        PanelNavigationController navigation = Scene("SceneMenu").Resolve<PanelNavigationController>();
        Xunit.Assert.True(Engine.RunUntil(() => navigation.NavOverlay != null && !navigation.NonInteractive, 300));
        return navigation;
    }

    // The tutorial's first phase as a player takes it: the home crystal slot, the starter crystal in its selection, its Open button, a tap on the unlock panel.
    public static void OpenTheStarterCrystal(NavigableHomePanel home)
    {
        EngineTest.Press(home.CrystalUnlockSlot.Button);
        SelectionPanel selection = null;
        Xunit.Assert.True(Engine.RunUntil(() => (selection = Object.FindObjectOfType<SelectionPanel>()) != null && selection.IsFullyActive(), 300));
        EngineTest.Press(selection.GetComponentInChildren<SelectionButton>().Button);
        EngineTest.Press(selection.focusComp.FocusSelectMainButton);
        UnlockPanel unlock = null;
        Xunit.Assert.True(Engine.RunUntil(() => (unlock = Object.FindObjectOfType<UnlockPanel>()) != null && unlock.IsFullyActive(), 300));
        EngineTest.Press(unlock);
    }

    public static DiContainer Scene(string name)
    {
        SceneContext context = System.Array.Find(Object.FindObjectsOfType<SceneContext>(), c => c.gameObject.scene.name == name);
        return context == null ? null : context.Container;
    }
}
