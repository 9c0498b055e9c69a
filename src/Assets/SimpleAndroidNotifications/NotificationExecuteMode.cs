/*
 * Chooses an Android notification scheduling mode: plain schedule, exact, or exact and allowed
 * while idle.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationExecuteMode
    {
        Schedule,
        Exact,
        ExactAndAllowWhileIdle
    }
}
