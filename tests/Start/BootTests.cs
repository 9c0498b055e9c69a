using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class BootTests : EngineTest
{
    private readonly List<string> log = new List<string>();

    public BootTests()
    {
        Program.Setup(DataPath);
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
    }

    [Fact]
    public void SceneStartRunsTheOnlineStepsThenTheBootstrapUnderItsLoadingScreen()
    {
        SceneManager.LoadScene("SceneStart");
        Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("SceneBootstrap").isLoaded, 600));
        Engine.Run(10);
        Assert.Contains("OBB resolution process complete", log);
        Assert.Contains("Live ops resolution process complete", log);
        Assert.Contains(log, line => line.StartsWith("DDNA info resolution process complete"));
        Assert.False(SceneManager.GetSceneByName("SceneLiveOps").IsValid());
        Assert.False(SceneManager.GetSceneByName("SceneDDNASegments").IsValid());
        Assert.True(Object.FindObjectOfType<LoadingPanel>().IsOffscreen);
    }

    [Fact]
    public void ARestartOnTheSameSaveKeepsTheDeltaDNAUser()
    {
        SceneManager.LoadScene("SceneStart");
        Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("SceneBootstrap").isLoaded, 600));
        string user = log.Find(line => line.StartsWith("DeltaDNA started for user"));
        Assert.NotNull(user);

        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        log.Clear();
        SceneManager.LoadScene("SceneStart");
        Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("SceneBootstrap").isLoaded, 600));
        Assert.Equal(user, log.Find(line => line.StartsWith("DeltaDNA started for user")));
    }

    [Fact]
    public void AFreshSavePlaysTheTutorialFromItsFirstPhaseAndARestartResumesWhereThePlayerLeftIt()
    {
        PanelNavigationController navigation = ProgramBoot.Start();
        TutorialTracker tutorial = Object.FindObjectOfType<TutorialTracker>();
        Assert.Equal("open_starter_crystal", tutorial.ActivePhase.Current.PhaseName);
        NavigableHomePanel home = (NavigableHomePanel)navigation.CurrentPanel;
        Assert.True(Engine.RunUntil(() => Field<PointyFinger>(home.CrystalUnlockSlot, "pointyFinger") != null, 300));

        ProgramBoot.OpenTheStarterCrystal(home);
        Assert.True(Engine.RunUntil(() => tutorial.ActivePhase.Current.PhaseName == "equip_team", 30));
        Assert.Contains(ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>().GetAllCharacters(), c => c.Representation.CharacterBase.BaseID == "hero_red");

        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        navigation = ProgramBoot.Start();
        tutorial = Object.FindObjectOfType<TutorialTracker>();
        Assert.Equal("equip_team", tutorial.ActivePhase.Current.PhaseName);
        Assert.Same(navigation.GetPanel(tutorial.GetActiveBeg<TutorialBegNavigateToMenuTab>().Tab), navigation.CurrentPanel);
    }

    [Fact]
    public void ARestartIntoTheTutorialsHomeWithACrystalInItsSlotGivesTheCrystalArtItsDepthFromTheFirstFrame()
    {
        ProgramBoot.Start();
        DiContainer bootstrap = ProgramBoot.Scene("SceneBootstrap");
        InventoryUI ui = ProgramBoot.Scene("SceneMenu").Resolve<InventoryUI>();
        string crystal = bootstrap.Resolve<Inventory>().AddCrystal(null, bootstrap.Resolve<RenroRiaScriptableDatabase>().GetCrystalBase("crystal_common"), false);
        ui.GetCrystalLoadOut().SetElement(ui.GetWrappedItem(crystal));

        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        Application.logMessageReceived += (message, stack, type) => log.Add(type + ": " + message);
        ProgramBoot.Start();
        Assert.NotNull(Object.FindObjectOfType<ManagerArtDepthController>());
        Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void StartingAfterTheTutorialFinishesEveryPhaseAndOpensTheMenu()
    {
        Launch(new DebugLaunchConfig { SaveProfileOption = DebugSaveProfileOption.StartAfterTutorial });
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        TutorialTracker tutorial = Object.FindObjectOfType<TutorialTracker>();
        Assert.True(tutorial.IsComplete.Current);
        Assert.Null(tutorial.GetActiveBeg<TutorialBegNavigateToScene>());

        SelectionPanel selection = MenuTest.TeamSelection(ProgramBoot.Scene("SceneMenu"));
        Press(System.Array.Find(selection.GetComponentsInChildren<SelectionButton>(), b => b.ReferenceElement != null && b.ReferenceElement.InUse).Button);
        Press(selection.focusComp.FocusSelectMainButton);
        Assert.Equal(1, ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>().GetNumEquippedCharacters());

        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        ProgramBoot.Start();
        tutorial = Object.FindObjectOfType<TutorialTracker>();
        Assert.True(tutorial.IsComplete.Current);
        Assert.Null(tutorial.ActivePhase.Current);
    }

    [Fact]
    public void TheDebugConfigurationSceneOverridesTheFirstGameScene()
    {
        Launch(new DebugLaunchConfig { RequestedMoreOptions = true });
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<DebugConfigurationMenu>() != null, 900));
        Press(Object.FindObjectOfType<DebugConfigurationMenu>().transform.Find("DebugMap"));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneWorldMap", 900));
        Assert.False(SceneManager.GetSceneByName("SceneDebugConfiguration").IsValid());
    }

    [Fact]
    public void TheDebugConfigurationSceneLaunchesTheMenuAQuickplayBattleAndUnlocksTheWeapons()
    {
        Assert.Equal("SceneMenu", DebugConfigurationChoice(menu => Press(menu.Find("Launch"))));
        Assert.Equal("SceneMatchGame", DebugConfigurationChoice(menu => Press(menu.Find("Quickplay"))));
        Press(ProgramBoot.Scene("SceneMatchGame").Resolve<BattleHUD>().transform.Find("Pause"));
        Press(ProgramBoot.Scene("SceneMatchGame").Resolve<PausePanel>().transform.Find("Menu"));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        Press(MenuBoot.Open<NavigablePlayPanel>(ProgramBoot.Scene("SceneMenu"), "Play").QuickPlayButton.Button);
        Engine.Step();
        Press(Object.FindObjectOfType<QuickplayPanel>().transform.Find("Easy/button"));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMatchGame", 900));
        Assert.Single(Object.FindObjectsOfType<CombatDirector>());
        Assert.Empty(Object.FindObjectsOfType<QuickplayPanel>());

        int before = 0;
        int after = 0;
        DiContainer bootstrap = null;
        DebugConfigurationChoice(menu =>
        {
            bootstrap = System.Array.Find(Object.FindObjectsOfType<SceneContext>(), c => c.gameObject.scene.name == "SceneBootstrap").Container;
            before = bootstrap.Resolve<Inventory>().GetAllWeapons().Count;
            Press(menu.Find("UnlockWeapons"));
            after = bootstrap.Resolve<Inventory>().GetAllWeapons().Count;
        });
        int grantable = 0;
        foreach (WeaponBaseScriptable weapon in bootstrap.Resolve<RenroRiaScriptableDatabase>().AllWeaponBaseList.Values)
        {
            grantable += weapon.RewardTag.Contains(WeaponRewardTag.PermanentWeapon) ? 0 : 1;
        }
        Assert.Equal(grantable, after - before);
    }

    private string DebugConfigurationChoice(System.Action<Transform> choose)
    {
        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        Launch(new DebugLaunchConfig { RequestedMoreOptions = true });
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<DebugConfigurationMenu>() != null, 900));
        choose(Object.FindObjectOfType<DebugConfigurationMenu>().transform);
        Engine.RunUntil(() => SceneManager.GetActiveScene().name != "SceneStart", 900);
        return SceneManager.GetActiveScene().name;
    }

    private static void Launch(DebugLaunchConfig config)
    {
        new Zenject.ZenjectSceneLoader(new Zenject.DiContainer()).LoadSceneAsync("SceneStart", LoadSceneMode.Single,
            container => container.Bind<DebugLaunchConfig>().FromInstance(config).WhenInjectedInto(typeof(MMMStartSceneInstaller)));
    }

    [Fact]
    public void WithoutTheExpansionFileOnAndroidTheBootStopsAfterTheLicenceCheck()
    {
        Application.platform = RuntimePlatform.Android;
        SceneManager.LoadScene("SceneStart");
        Engine.Run(300);
        Assert.Contains(log, line => line.StartsWith("OBB resolution process failed: Google Play licensing refused"));
        Assert.DoesNotContain("Commencing live ops resolution process...", log);
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void LoadingScreenAndInputBlockStayWhileAnyLensIsHeld()
    {
        LoadingPanel panel = new GameObject("Loading").AddComponent<LoadingPanel>();
        panel.PanelAnimator = panel.gameObject.AddComponent<Animator>();
        panel.PanelAnimator.runtimeAnimatorController = Program.SequencePanelAnimations();
        ILens first = panel.CreateLens();
        ILens second = panel.CreateLens();
        Engine.Run(3);
        Assert.True(panel.IsDisplayingLoadScreen);
        first.Finish();
        Engine.Run(3);
        Assert.True(panel.IsDisplayingLoadScreen);
        second.Finish();
        Engine.Run(3);
        Assert.True(panel.IsOffscreen);

        InputBlockingOverlay overlay = new GameObject("Overlay").AddComponent<InputBlockingOverlay>();
        Placeholders.Fill(overlay);
        ILens block = overlay.RequestBlockInput();
        GameObject blocker = overlay.transform.GetChild(0).gameObject;
        Assert.True(overlay.IsBlocking);
        Assert.True(blocker.activeSelf);
        block.Finish();
        Assert.False(overlay.IsBlocking);
        Assert.False(blocker.activeSelf);
    }
}
