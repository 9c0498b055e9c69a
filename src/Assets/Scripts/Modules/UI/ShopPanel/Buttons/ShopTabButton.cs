/*
 * Shows one shop tab with its sprite and an upper-cased localized title, and tells the shop panel
 * to switch to that tab when clicked.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class ShopTabButton : SwitchBladeInitializableBehaviour
{
    public Image TabAvatar;
    public TextMeshProUGUI TabTitleText;
    public Button Button;

    public Animator animator;

    [SwitchBladeInject]
    private MMMLocalizationHelper localizationHelper;

    private ShopTabScriptable myScriptable;
    public ShopTabScriptable MyScriptable
    {
        get
        {
            return myScriptable;
        }
    }

    /// <summary>
    /// The GameObject takes the scriptable's name. The listener reads myScriptable at click time,
    /// not when it is added.
    /// </summary>
    public void Configure(ShopTabScriptable withScriptable, ShopPanelFlow shopPanel)
    {
        myScriptable = withScriptable;
        name = withScriptable.name;

        Button.onClick.AddListener(delegate
        {
            shopPanel.SwitchToTab(myScriptable);
        });
    }

    /// <summary>
    /// Depends on Configure having run first, because it reads myScriptable.
    /// </summary>
    public void RebuildSprites()
    {
        TabAvatar.sprite = myScriptable.TabAvatar;
        TabTitleText.text = localizationHelper.GetLocalizedString(myScriptable.LocalizatedID, LocalizedTextCategory.menu.ToString()).ToUpper();
    }

    public void SetSelectedState(bool setTo)
    {
        animator.SetBool("Selected", setTo);
    }

    /// <summary>
    /// Removes every click listener, so Configure must run again before the tab responds to clicks.
    /// </summary>
    public void CleanButton()
    {
        TabAvatar.sprite = null;
        TabTitleText.text = string.Empty;
        SetSelectedState(false);

        Button.onClick.RemoveAllListeners();
    }
}
