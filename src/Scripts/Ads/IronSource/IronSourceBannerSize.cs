/// <summary>
/// IronSource banner sizes, with explicit values 1 through 4.
/// </summary>
public enum IronSourceBannerSize {
	BANNER = 1,
	LARGE_BANNER = 2,
	RECTANGLE_BANNER = 3,
	TABLET_BANNER = 4
}
