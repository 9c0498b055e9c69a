/*
 * Plain data holder pairing a named button with its action and a validity check.
 */
using System;

public class FocusButtonOverride
{
	public Action<IPanel, EconTransaction> Action;
	public string ButtonName;
	public Func<bool> IsCurrentlyValid;
}
