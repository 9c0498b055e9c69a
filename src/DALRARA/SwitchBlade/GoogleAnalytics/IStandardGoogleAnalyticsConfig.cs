/*
 * Flag for whether the host URL is appended to the product name.
 */
namespace DALRARA.SwitchBlade.GoogleAnalytics
{
    public interface IStandardGoogleAnalyticsConfig
    {
        bool ShouldAppendHostUrlToProductName { get; }
	}
}
