using System;

public class CrystalManager
{
    private readonly ITimeService timeService;
    private readonly GameConstantsScriptable constants;

    public CrystalManager(ITimeService timeService, GameConstantsScriptable constants)
    {
        this.timeService = timeService;
        this.constants = constants;
    }

    public TimeSpan TimeRemaining(ICrystalInstance crystal)
    {
        return crystal.TimeWrapper.TimeRemaining(timeService.CurrentUTCDateTime, crystal.TimeToUnlock);
    }

    public bool IsReadyToOpen(ICrystalInstance crystal)
    {
        return crystal.TimeWrapper.IsExpired(timeService.CurrentUTCDateTime, crystal.TimeToUnlock);
    }

    public int SkipPrice(ICrystalInstance crystal)
    {
        return IsReadyToOpen(crystal) ? 0 : constants.GetPremiumCurrencyCost((float)TimeRemaining(crystal).TotalSeconds);
    }
}
