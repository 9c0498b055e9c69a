/*
 * Lists the icons an Android notification can use, and Bell is the only one.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }
}
