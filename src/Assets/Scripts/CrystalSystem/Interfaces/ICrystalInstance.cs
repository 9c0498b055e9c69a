/// <summary>
/// A crystal instance that ties its ID to an ICrystalBase. It adds a name, avatar and complex asset
/// paths, a new flag and a time wrapper, and repeats the unlock time and rewards per instance.
/// </summary>
public interface ICrystalInstance
{
    string InstanceID { get; }    
    
    ICrystalBase CrystalBase { get; }
    string Name { get; }
    string AvatarResourcePath { get; }
    string ComplexAssetPath { get; }
    bool IsNew { get; }

    void FlagAsOld();
    
    // implemented per crystal base
    double TimeToUnlock { get; }
    ILotteryRewards LotteryRewards { get; }
    IFixedRewards FixedRewards { get; }

    ITimeWrapper TimeWrapper { get; }
}
