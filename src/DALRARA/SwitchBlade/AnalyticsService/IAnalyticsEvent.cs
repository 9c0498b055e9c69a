/*
 * A named analytics event with its own parameters and a parent context, reportable with or without
 * the inherited context parameters.
 */
namespace DALRARA.SwitchBlade.AnalyticsService
{
    public interface IAnalyticsEvent : IAnalyticsParameterContainer
    {
        string EventName { get; }
        IAnalyticsEventContext ParentContext { get; }

        void Report(bool includeParentContextParams = true);
    }
}
