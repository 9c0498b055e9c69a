namespace Battlehub.RTEditor
{
    /// <summary>
    /// Notifies about UnityEditor tool change
    /// </summary>
    public delegate void UnityEditorToolChanged();
}
