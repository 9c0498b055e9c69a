/*
 * Supplies the product name and the Google Analytics tracking code.
 */
namespace DALRARA.SwitchBlade.GoogleAnalytics
{
    public interface IGoogleAnalyticsTrackingCodeMapper
    {
        string ProductName { get; }
        string GATrackingCode { get; }
    }
}
