using System;

public class CrystalManager
{
    private readonly ITimeService timeService;

    public CrystalManager(ITimeService timeService)
    {
        this.timeService = timeService;
    }

    public TimeSpan TimeRemaining(ICrystalInstance crystal)
    {
        return crystal.TimeWrapper.TimeRemaining(timeService.CurrentUTCDateTime, crystal.TimeToUnlock);
    }

    public bool IsReadyToOpen(ICrystalInstance crystal)
    {
        return crystal.TimeWrapper.IsExpired(timeService.CurrentUTCDateTime, crystal.TimeToUnlock);
    }
}
