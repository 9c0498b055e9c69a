namespace Battlehub.RTEditor
{
    /// <summary>
    /// Carries only the object; the generic change event also carries the old and new values.
    /// </summary>
    public delegate void ExposeToEditorEvent(ExposeToEditor obj);

    /// <summary>
    /// Triggers when value was changed in editor
    /// </summary>
    public delegate void ExposeToEditorChangeEvent<T>(ExposeToEditor obj, T oldValue, T newValue);
}
