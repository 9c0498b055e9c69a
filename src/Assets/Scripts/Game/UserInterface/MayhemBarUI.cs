/*
 * Fills an image with the team's mayhem points as a fraction of the maximum. The visible fill
 * eases toward the latest value at visualChargeSpeed per second. A handle object is shown or
 * hidden with the HUD's mayhem-bar flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using DALRARA.SwitchBlade;

public class MayhemBarUI : SwitchBladeInitializableBehaviour
{
    public Image mayhemBar;

    public GameObject disableHandle;

    [Inject]
    private TeamFacade teamfacade;

    [SwitchBladeInject]
    private BattleHUD battleHUD;

    private float targetAmount = 0;
    private float currentAmount = 0;

    private float visualChargeSpeed = 2f;

    protected override void Initialized()
    {
        IMayhemSystemInformation mayhemSystemInformation = teamfacade.MayhemSystemInformation;
        mayhemSystemInformation.GetMayhemPoints().OnValueChanged += MayhemPointsChanged;

        targetAmount = mayhemSystemInformation.GetMayhemPoints().Current / (float)mayhemSystemInformation.MaxMayhemPoints;
        // The fill starts at the real value, so the bar does not animate up from empty when first
        // shown.
        currentAmount = targetAmount;

        UpdateBar();

        battleHUD.OnPiecesChange += BattleHUD_OnPiecesChange;
        BattleHUD_OnPiecesChange();
    }

    private void BattleHUD_OnPiecesChange()
    {
        if (disableHandle != null)
        {
            disableHandle.SetActive(!battleHUD.GetMayhemBarHidden());
        }
    }

    private void MayhemPointsChanged()
    {
        IMayhemSystemInformation mayhemSystemInformation = teamfacade.MayhemSystemInformation;
        float currentValue = mayhemSystemInformation.GetMayhemPoints().Current;

        // Only the target moves here; Update eases the visible fill toward it.
        targetAmount = currentValue / (float)mayhemSystemInformation.MaxMayhemPoints;
    }

    private void Update()
    {
        // At 2 per second, a jump from 0.2 to 0.8 takes 0.3 s to show.
        currentAmount = Mathf.MoveTowards(currentAmount, targetAmount, visualChargeSpeed * Time.deltaTime);

        UpdateBar();
    }

    private void UpdateBar()
    {
        mayhemBar.fillAmount = currentAmount;
    }
}
