using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RenroRiaSceneDatabase
{
    public RenroRiaSceneDatabase()
    {
        AllSettings = Resources.LoadAll<RenroRiaSceneSetting>("ScriptableObjects/Scenes").ToList().AsReadOnly();
        Menu = Resources.Load<RenroRiaSceneSetting>("ScriptableObjects/Scenes/sceneMenu");
        Map = Resources.Load<RenroRiaSceneSetting>("ScriptableObjects/Scenes/sceneMap");
        Battle = Resources.Load<RenroRiaSceneSetting>("ScriptableObjects/Scenes/sceneBattle");
    }
    
    public IList<RenroRiaSceneSetting> AllSettings { get; private set; }

    public RenroRiaSceneSetting Menu { get; private set; }
    public RenroRiaSceneSetting Map { get; private set; }
    public RenroRiaSceneSetting Battle { get; private set; }

    public RenroRiaSceneSetting Current()
    {
        string currentScene = SceneManager.GetActiveScene().name;
        return AllSettings.FirstOrDefault((o) =>
        {
            return o.Scene.RuntimePath == currentScene;
        });
    }
}
