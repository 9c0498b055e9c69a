using System.Linq;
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

    // The tutorial's second phase as a player takes it, from the first phase's selection: back, the tab the finger points at, its first empty slot, the hero not yet in the team, its Equip button.
    public static void EquipTheTeam(PanelNavigationController navigation)
    {
        SelectionPanel selection = Object.FindObjectOfType<SelectionPanel>();
        Xunit.Assert.True(Engine.RunUntil(() => !selection.PanelAnimator.GetBool("Sequence"), 900));
        EngineTest.Press(selection.BackButton.Button);
        Xunit.Assert.True(Engine.RunUntil(() => navigation.CurrentPanel is NavigableHomePanel && ((NavigableHomePanel)navigation.CurrentPanel).IsFullyActive(), 300));
        NavigablePanelScriptable tab = Object.FindObjectOfType<TutorialTracker>().GetActiveBeg<TutorialBegNavigateToMenuTab>().Tab;
        EngineTest.Press(navigation.NavOverlay.GetTrayButtonTransform(tab).GetComponent<NavigationTrayButton>().Button);
        NavigableTeamPanel team = (NavigableTeamPanel)navigation.GetPanel(tab);
        Xunit.Assert.True(Engine.RunUntil(() => !navigation.NonInteractive && team.IsFullyActive(), 300));
        EngineTest.Press(team.allSlots.First(s => s.IsEmpty).Button);
        Xunit.Assert.True(Engine.RunUntil(() => (selection = Object.FindObjectOfType<SelectionPanel>()) != null && selection.IsFullyActive(), 300));
        EngineTest.Press(selection.GetComponentsInChildren<SelectionButton>().First(b => !b.ReferenceElement.InUse).Button);
        EngineTest.Press(selection.focusComp.FocusSelectMainButton);
    }

    public static DiContainer Scene(string name)
    {
        SceneContext context = System.Array.Find(Object.FindObjectsOfType<SceneContext>(), c => c.gameObject.scene.name == name);
        return context == null ? null : context.Container;
    }
}
