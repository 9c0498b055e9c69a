/*
 * Drives a badge through the animator's Active flag and sets its text. The parameterless overload
 * shows "!".
 */
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade;
using TMPro;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;

public class NotificationBadge : SwitchBladeInitializableBehaviour
{
    public Animator Animator;

    public TextMeshProUGUI BadgeText;

    public void SetActive(bool setTo)
    {
        Animator.SetBool("Active", setTo);
    }

    public void UpdateBadgeText(string updateTo)
    {
        BadgeText.text = updateTo;
    }

    public void UpdateBadgeText()
    {
        BadgeText.text = "!";
    }
}
