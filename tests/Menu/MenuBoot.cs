using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

// The program booted as the host starts it, past the tutorial: Bootstrap() waits in the debug configuration scene with the bootstrap up; Menu() presses its Launch into SceneMenu and waits until its navigation takes input.
public static class MenuBoot
{
    private static string setUpFor;

    public static void Setup()
    {
        if (setUpFor != Application.persistentDataPath)
        {
            setUpFor = Application.persistentDataPath;
            Program.Setup(setUpFor);
        }
    }

    public static DiContainer Bootstrap()
    {
        Setup();
        DebugLaunchConfig config = new DebugLaunchConfig { SaveProfileOption = DebugSaveProfileOption.StartAfterTutorial, RequestedMoreOptions = true };
        new ZenjectSceneLoader(new DiContainer()).LoadSceneAsync("SceneStart", LoadSceneMode.Single,
            container => container.Bind<DebugLaunchConfig>().FromInstance(config).WhenInjectedInto(typeof(MMMStartSceneInstaller)));
        Engine.RunUntil(() => Object.FindObjectOfType<DebugConfigurationMenu>() != null, 900);
        return ProgramBoot.Scene("SceneBootstrap");
    }

    public static SceneContext Menu(DiContainer bootstrap)
    {
        EngineTest.Press(Object.FindObjectOfType<DebugConfigurationMenu>().transform.Find("Launch"));
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900);
        SceneContext menu = System.Array.Find(Object.FindObjectsOfType<SceneContext>(), c => c.gameObject.scene.name == "SceneMenu");
        PanelNavigationController navigation = menu.Container.Resolve<PanelNavigationController>();
        Xunit.Assert.True(Engine.RunUntil(() => navigation.NavOverlay != null && !navigation.NonInteractive, 300));
        return menu;
    }

    // Presses the tray's button of the named panel and waits until the menu takes input again.
    public static T Open<T>(DiContainer menu, string panel)
    {
        PanelNavigationController navigation = menu.Resolve<PanelNavigationController>();
        NavigablePanelScriptable tab = menu.Resolve<System.Collections.Generic.List<NavigablePanelScriptable>>().Find(p => p.name == panel);
        EngineTest.Press(navigation.NavOverlay.GetTrayButtonTransform(tab).GetComponent<NavigationTrayButton>().Button);
        Xunit.Assert.True(Engine.RunUntil(() => !navigation.NonInteractive, 300));
        return (T)navigation.GetPanel(tab);
    }
}

// Menu tests run on the host's scenes.
public abstract class MenuTest : EngineTest
{
    protected MenuTest()
    {
        MenuBoot.Setup();
    }

    protected static DiContainer Menu()
    {
        return MenuBoot.Menu(MenuBoot.Bootstrap()).Container;
    }

    protected static DiContainer Menu(out Inventory inventory)
    {
        DiContainer bootstrap = MenuBoot.Bootstrap();
        inventory = bootstrap.Resolve<Inventory>();
        return MenuBoot.Menu(bootstrap).Container;
    }

    // Presses the Team tray button, then its first empty slot: the character selection it dives into.
    public static SelectionPanel TeamSelection(DiContainer menu)
    {
        NavigableTeamPanel team = MenuBoot.Open<NavigableTeamPanel>(menu, "Team");
        Press(System.Array.Find(team.GetComponentsInChildren<FillableSlot>(), s => s.IsEmpty).Button);
        Engine.RunFor(1f);
        return (SelectionPanel)menu.Resolve<PanelNavigationController>().CurrentPanel;
    }

    // A confirmable purchase button pressed once to ask, and again, once it takes presses, to confirm.
    protected static void Confirm(ConfirmableCurrencyPurchaseButton button)
    {
        Press(button.Button);
        Engine.Run(10);
        Press(button.Button);
    }

    // The HUD's coins or gems: its amount and its button to the shop.
    protected static UnityEngine.UI.Button Hud(DiContainer menu, string currency)
    {
        return menu.Resolve<GameHud>().transform.Find(currency).GetComponent<UnityEngine.UI.Button>();
    }

    protected static string HudAmount(DiContainer menu, string currency)
    {
        return Hud(menu, currency).GetComponentInChildren<TMPro.TextMeshProUGUI>().text;
    }

    // The tray's Shop, then one of its tabs.
    protected static ShopPanelFlow ShopTab(DiContainer menu, string tab)
    {
        Component shop = MenuBoot.Open<Component>(menu, "Shop");
        Press(shop.transform.Find(tab).GetComponent<UnityEngine.UI.Button>());
        Engine.RunFor(3f);
        return Object.FindObjectOfType<ShopPanelFlow>();
    }

    // The Home panel's crystal slot pressed: the crystal selection it dives into.
    protected static SelectionPanel CrystalSelection(DiContainer menu, out NavigableHomePanel home)
    {
        home = (NavigableHomePanel)menu.Resolve<PanelNavigationController>().GetPanel(menu.Resolve<System.Collections.Generic.List<NavigablePanelScriptable>>()[0]);
        Press(home.CrystalUnlockSlot.Button);
        Engine.RunFor(1f);
        return Object.FindObjectOfType<SelectionPanel>();
    }

    protected static SelectionButton Shown(SelectionPanel panel, string crystal)
    {
        return System.Array.Find(panel.GetComponentsInChildren<SelectionButton>(), b => b.ReferenceElement != null && b.ReferenceElement.InstanceID == crystal);
    }
}
