using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

// The world map as the program opens it: the booted bootstrap (MenuBoot), then SceneMenu's Play panel opening the main story map in SceneWorldMap.
public static class WorldMapScene
{
    public static DiContainer Boot()
    {
        return MenuBoot.Bootstrap();
    }

    public static DiContainer Load(DiContainer boot)
    {
        PanelNavigationController navigation = MenuBoot.Menu(boot).Container.Resolve<PanelNavigationController>();
        NavigablePanelScriptable play = boot.Resolve<List<NavigablePanelScriptable>>().Single(p => p.name == "Play");
        EngineTest.Press(navigation.NavOverlay.GetTrayButtonTransform(play).GetComponent<NavigationTrayButton>().Button);
        Engine.RunUntil(() => !navigation.NonInteractive, 300);
        EngineTest.Press(((NavigablePlayPanel)navigation.GetPanel(play)).ProgressionMapButton.Button);
        string map = boot.Resolve<RenroRiaSceneDatabase>().Map.Scene.RuntimePath;
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == map, 900);
        return ProgramBoot.Scene(map);
    }

    // Loaded, and its opening run for two seconds.
    public static DiContainer Enter(DiContainer boot)
    {
        DiContainer scene = Load(boot);
        Engine.RunFor(2f);
        return scene;
    }
}
