/// <summary>
/// Callback signature that passes a panel's string identifier to its handlers.
/// </summary>
public delegate void PanelChanged(string panelID);
