/// <summary>
/// A static crystal definition built on IUIItemResource: identifiers, unlock time and whether the
/// timer can be skipped, fixed and lottery rewards, drop-rate modifier effects and a priority.
/// </summary>
public interface ICrystalBase : IUIItemResource
{
    string BaseID { get; }
    string LocalizedID { get; }    
    double TimeToUnlock { get; }
    bool IsTimerSkippable { get; }

    ILotteryRewards LotteryRewards { get; }
    IFixedRewards FixedRewards { get; }

    float DropRateModifierContribution { get; }
    bool WillResetDropRateModifier { get; }
    int Priority { get; }
}
