/*
 * Shop tab shortcut. A click stores its tab on the injected shop panel and then opens the shop,
 * which consumes that pending tab, so the listener order matters.
 */
using DALRARA.SwitchBlade;
using UnityEngine.UI;

public class NavigableShopPanelButton : SwitchBladeInitializableBehaviour
{
    public ShopTabScriptable toOpen;

    public Button Button;

    [SwitchBladeInject]
    private NavigableShopPanel shopPanel;

    protected override void Initialized()
    {
        Button.onClick.AddListener(() => shopPanel.SetPendingTab(toOpen));
        Button.onClick.AddListener(() => shopPanel.OpenShop());
    }
}
