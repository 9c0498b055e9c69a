using System.Collections.Generic;

namespace DALRARA.SwitchBlade.AnalyticsService
{
    public class AnalyticsEvent : AnalyticsParameterContainer, IAnalyticsEvent
    {
        private readonly IAnalyticsEventReporter reporter;

        public AnalyticsEvent(string eventName, IAnalyticsEventContext parentContext, IAnalyticsEventReporter reporter)
        {
            EventName = eventName;
            ParentContext = parentContext;
            this.reporter = reporter;
        }

        public string EventName { get; private set; }

        public IAnalyticsEventContext ParentContext { get; private set; }

        public void Report(bool includeParentContextParams = true)
        {
            reporter.ReportEvent(this, includeParentContextParams);
        }

        public static IDictionary<string, object> CollectParameters(IAnalyticsEvent evt, bool includeParentContextParams)
        {
            var result = includeParentContextParams
                ? AnalyticsEventContext.ReadParameters(evt.ParentContext)
                : new Dictionary<string, object>();
            return AnalyticsEventContext.Merge(result, evt.ParameterDictionary);
        }
    }
}
