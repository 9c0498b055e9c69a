/*
 * Google Analytics config: the product name and tracking code, plus the bundle version.
 */
namespace DALRARA.SwitchBlade.GoogleAnalytics
{
    public interface IGoogleAnalyticsConfigMapper : IGoogleAnalyticsTrackingCodeMapper
    {
        string BundleVersion { get; }
    }
}
