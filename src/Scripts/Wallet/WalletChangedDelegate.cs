/// <summary>
/// Parameterless notification raised when the wallet changes.
/// </summary>
public delegate void WalletChangedDelegate();
