/// <summary>
/// Reports a loaded scene's name and how long its load took.
/// </summary>
public struct SceneLoadedInfo
{
    public string sceneName;
    public float loadDuration;
}
