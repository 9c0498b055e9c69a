/// <summary>
/// Parameterless notification raised when a slot changes.
/// </summary>
public delegate void SlotChanged();
