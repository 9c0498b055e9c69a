/// <summary>
/// Lists the platforms a live-ops announcement can target, with default ordinals zero to four.
/// </summary>
public enum LiveOpsAnnouncementPlatform
{
    iOS,
    Android,
    WebGL,
    Windows,
    OSX
}
