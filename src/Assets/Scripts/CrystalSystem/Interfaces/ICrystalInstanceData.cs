/// <summary>
/// Saved crystal state with an epoch UTC start time, whose changes are announced through an event.
/// </summary>
public interface ICrystalInstanceData
{
    string InstanceID { get; }
    string BaseID { get; }
    bool IsNew { get; }
    double EpochUTCStartTime { get; }
    
    void FlagAsOld();
    
    event EpochUTCStartTimeChanged EpochUTCStartTimeChanged;
}
