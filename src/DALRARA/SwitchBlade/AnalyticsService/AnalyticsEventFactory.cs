namespace DALRARA.SwitchBlade.AnalyticsService
{
    public class AnalyticsEventFactory
    {
        private readonly IAnalyticsEventContext context;
        private readonly IAnalyticsEventReporter reporter;

        public AnalyticsEventFactory(IAnalyticsEventContext context, IAnalyticsEventReporter reporter)
        {
            this.context = context;
            this.reporter = reporter;
        }

        public IAnalyticsEvent Create(string eventName)
        {
            return new AnalyticsEvent(eventName, context, reporter);
        }
    }
}
