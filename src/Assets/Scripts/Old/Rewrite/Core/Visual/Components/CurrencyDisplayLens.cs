/*
 * A lens carrying a priority, an amount to subtract from a displayed total, and a jump flag.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public class CurrencyDisplayLens:Lens {
    public int Priority;
    public int SubtractFromTotal;
    public bool JumpTo;
}
