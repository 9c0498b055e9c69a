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

    // The menu's Play panel, opened by its tray button.
    public static NavigablePlayPanel PlayPanel(DiContainer boot)
    {
        return MenuBoot.Open<NavigablePlayPanel>(MenuBoot.Menu(boot).Container, "Play");
    }

    public static DiContainer Load(DiContainer boot)
    {
        EngineTest.Press(PlayPanel(boot).ProgressionMapButton.Button);
        string map = boot.Resolve<RenroRiaSceneDatabase>().Map.Scene.RuntimePath;
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == map, 900);
        return ProgramBoot.Scene(map);
    }

    // A finger held on the map at screen x for one frame.
    public static void Touch(float x)
    {
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(x, 300) });
        Engine.Step();
    }

    // Loaded, and its opening run for two seconds.
    public static DiContainer Enter(DiContainer boot)
    {
        DiContainer scene = Load(boot);
        Engine.RunFor(2f);
        return scene;
    }
}
