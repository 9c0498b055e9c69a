/*
 * Shows a breadcrumb icon and a count badge: Configure sets the sprite, UpdateCount writes the
 * number and activates the badge, and Clear removes the sprite.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;

public class BreadcrumbComp : SwitchBladeInitializableBehaviour
{
    public NotificationBadge NotificationBadge;
    public Image Image;
    public CanvasGroup CanvasGroup;

    public void Configure(Sprite avatar)
    {
        Image.sprite = avatar;
    }

    public void UpdateCount(int count)
    {
        NotificationBadge.UpdateBadgeText(count.ToString());
        NotificationBadge.SetActive(true);
    }

    public void Clear()
    {
        Image.sprite = null;
    }
}
