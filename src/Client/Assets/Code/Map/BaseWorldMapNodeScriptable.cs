using UnityEngine;

/// <summary>
/// Base class for all of our scriptables that can be placed onto a hex
/// </summary>
public class BaseWorldMapNodeScriptable : ScriptableObject
{
    private string FileId
    {
        get
        {
            return name;
        }
    }

    public string Id
    {
        get
        {
            return FileId;
        }
    }
}
