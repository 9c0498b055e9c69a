using DALRARA.SwitchBlade.AnalyticsService;

public class MMMAnalyticsReporter : IAnalyticsEventReporter
{
	private DeltaDNAService deltaDNAService;

	public MMMAnalyticsReporter(DeltaDNAService deltaDNAService)
	{
		this.deltaDNAService = deltaDNAService;
	}

	public void ReportEvent(IAnalyticsEvent evt, bool includeParentContextParams = true)
	{
		deltaDNAService.RecordEvent(evt.EventName, AnalyticsEvent.CollectParameters(evt, includeParentContextParams));
	}
}
