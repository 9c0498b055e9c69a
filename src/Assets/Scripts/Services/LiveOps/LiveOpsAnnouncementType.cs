/// <summary>
/// Lists the four kinds of live-ops announcement, each naming a destination or a plain dismissal.
/// </summary>
public enum LiveOpsAnnouncementType
{
    GoToIAPStore,
    GoToUrl,
    DismissWithNoAction,
    GoToNavigationPanel
}
