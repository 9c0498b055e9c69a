/*
 * Shows one currency's wallet amount, less any amount held back by HUD lenses, and counts toward
 * new values over time. It subscribes to the inventory and, when present, the HUD when enabled,
 * and unsubscribes in OnDisable.
 */
using DALRARA.SwitchBlade;
using TMPro;
using UnityEngine;
using System.Collections;

public class CurrencyDisplay:SwitchBladeInitializableBehaviour {

    [SerializeField]
    private TextMeshProUGUI AmountText;
    [SerializeField]
    private CurrencyType CurrencyType;
    [SwitchBladeInject]
    private Inventory inventory;
    [SwitchBladeInjectOptional]
    private GameHud gameHUD;

    private int currentCount;

    private Coroutine currentAnimation;

    protected override void Initialized ()
    {
        if (isActiveAndEnabled) {
            InitializedThenEnabled ();
        }
    }

    protected override void InitializedThenEnabled ()
    {
        if (gameHUD != null) {
            gameHUD.OnCurrencyHoldUpdate += UpdateCount;
        }
        inventory.WalletChanged += UpdateCount;
        // A HUD lens is held only around the first UpdateCount and finished right after it.
        var lens = gameHUD != null ? gameHUD.RequestCurrencyDisplayLens (9999, 0, CurrencyType,true) : null;
        UpdateCount ();
        if (lens != null) {
            lens.Finish ();
        }
    }

    private void OnDisable ()
    {
        if (gameHUD != null) {
            gameHUD.OnCurrencyHoldUpdate -= UpdateCount;
        }
        inventory.WalletChanged -= UpdateCount;
    }

    private void UpdateCount(){
        int amount = inventory.GetCurrency (CurrencyType);
        if (gameHUD != null) {
            // Removes the amount the HUD is currently holding back for this currency.
            amount -= gameHUD.GetSubtractedLensValue (CurrencyType);
        }
        // Stops any running count so a new animation starts from the partially counted displayed
        // value.
        if(currentAnimation != null){StopCoroutine(currentAnimation);}
        // Jumps straight to the amount when there is no HUD, the HUD asks for a jump, or nothing
        // changed. Otherwise it animates from the displayed count.
        if (gameHUD == null || gameHUD.GetJumpToCurrency (CurrencyType) || currentCount == amount) {
            currentCount = amount;
            AmountText.text = currentCount.ToString ();
        } else {
            currentAnimation = StartCoroutine (AnimateCount(currentCount * 1f, amount * 1f));
        }
    }

    /// <summary>
    /// The currentCount parameter shadows the field; the field is updated each frame. With a speed
    /// of 2, counting from 100 to 200 takes about half a second and shows 150 halfway.
    /// </summary>
    private IEnumerator AnimateCount(float currentCount,float toCount){
        float speed = UserInterfaceConstants.CurrencyAnimationSpeed;
        float currencyPercent = 0f;
        while(currencyPercent < 1f){
            currencyPercent = Mathf.Clamp(currencyPercent + Time.deltaTime * speed,0f,1f);
            float lerp = Mathf.Lerp(currentCount,toCount,currencyPercent);
            this.currentCount = Mathf.RoundToInt(lerp);
            AmountText.text = this.currentCount.ToString();
            yield return null;
        }
        currentAnimation = null;
    }

}
