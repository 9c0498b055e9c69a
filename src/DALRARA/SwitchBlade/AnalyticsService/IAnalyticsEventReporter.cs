/*
 * Sends an analytics event, by default including the parameters from its parent contexts.
 */
namespace DALRARA.SwitchBlade.AnalyticsService
{
    public interface IAnalyticsEventReporter
    {
        void ReportEvent(IAnalyticsEvent evt, bool includeParentContextParams = true);
    }
}
