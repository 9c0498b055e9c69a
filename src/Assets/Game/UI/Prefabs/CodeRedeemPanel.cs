/*
 * Lets the player type a code, checks it locally, sends it to the code-redeem service and grants
 * the reward it names. Factory.Create claims the panel from a pool, pushes it on the navigation
 * stack, adds a back button and subscribes to the service's busy flag; BeforeActivation then
 * builds the confirm button, whose attempt and confirm callbacks drive the redeem. The server
 * reply either shows a localized error or is parsed by GiveReward into fixed or lottery rewards,
 * which are collected and shown in a reward sequence. CleanPanel returns the button, drops the
 * busy subscription and releases the panel to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using SwitchBlade.Online;
using UnityEngine;
using TMPro;

public class CodeRedeemPanel : DepthPanel
{
    [SwitchBladeInject]
    PoolingService pool;
    [SerializeField]
    Animator textFieldAnimator;
    [SerializeField]
    RectTransform buttonArea;
    [SerializeField]
    CanvasGroup buttonInteractionState;
    [SerializeField]
    TMP_InputField inputField;
    /// <summary>
    /// Shortest code length that enables the submit button.
    /// </summary>
    [SerializeField]
    int minimumLength = 8;
    [SwitchBladeInject(Id = "codeRedeemBlock")]
    IInputBlockingOverlay inputBlock;

    bool textFieldSelected;
    [SwitchBladeInject]
    ConfirmableCurrencyPurchaseButton.Factory confirmButtonFactory;
    ConfirmableCurrencyPurchaseButton confirmButton;
    [SwitchBladeInject]
    MMMLocalizationHelper locHelper;
    [SwitchBladeInject]
    MessageModal.Factory messageModalFactory;
    [SwitchBladeInject]
    SequencePanelService sequencePanelService;
    [SwitchBladeInject]
    RewardManager rewardManager;
    [SwitchBladeInject]
    EconTransactionFactory econTransactionFactory;
    [SwitchBladeInject]
    IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;
    [SwitchBladeInject]
    Inventory inventory;
    [SwitchBladeInject]
    CodeRedeem codeRedeem;
    [SwitchBladeInject]
    ILocallyUsedCodesProvider usedCodes;

    /// <summary>
    /// Localized error messages, loaded once in Initialized so each failure path only shows a
    /// stored string.
    /// </summary>
    string errorInvalidResponse;
    string errorContentNotFound;
    string errorCharacterInventoryFull;
    string errorCrystalInventoryFull;
    string errorWeaponInventoryFull;
    string errorMalformedCode;
    string errorCodeInUse;
    string errorCouldNotConnectToServer;
    string errorInvalidCode;

    protected override void Initialized()
    {
        // Top padding is pushed down by the HUD top margin, rounded to whole pixels.
        MainPanelMargins.padding.top = Mathf.RoundToInt(UserInterfaceConstants.GameHUDTopMargin);
        if (isActiveAndEnabled)
            InitializedThenEnabled();

        // Every edit re-evaluates whether the submit button can be pressed.
        inputField.onValueChanged.AddListener(UpdateButtonInteractable);

        errorInvalidResponse = locHelper.GetLocalizedString("panel_code_redeem_invalid_response", LocalizedTextCategory.menu.ToString());
        errorContentNotFound = locHelper.GetLocalizedString("panel_code_redeem_content_not_found", LocalizedTextCategory.menu.ToString());
        errorCharacterInventoryFull = locHelper.GetLocalizedString("panel_code_redeem_character_inventory_full", LocalizedTextCategory.menu.ToString());
        errorCrystalInventoryFull = locHelper.GetLocalizedString("panel_code_redeem_crystal_inventory_full", LocalizedTextCategory.menu.ToString());
        errorWeaponInventoryFull = locHelper.GetLocalizedString("panel_code_redeem_weapon_inventory_full", LocalizedTextCategory.menu.ToString());
        errorMalformedCode = locHelper.GetLocalizedString("panel_code_redeem_malformed_code", LocalizedTextCategory.menu.ToString());
        errorCodeInUse = locHelper.GetLocalizedString("panel_code_redeem_code_in_use", LocalizedTextCategory.menu.ToString());
        errorCouldNotConnectToServer = locHelper.GetLocalizedString("panel_code_redeem_could_not_connect", LocalizedTextCategory.menu.ToString());
        errorInvalidCode = locHelper.GetLocalizedString("panel_code_redeem_invalid_code", LocalizedTextCategory.menu.ToString());
    }

    public override void BeforeActivation()
    {
        base.BeforeActivation();
        // The confirm button is built fresh on each activation: ExecuteOnAttempt gets the local
        // check and ExecuteOnConfirm the server round trip.
        var config = new ConfirmableCurrencyPurchaseButton.Config()
        {
            ExecuteOnAttempt = ConfirmCodeRedeemAttempt,
            ExecuteOnConfirm = () => ConfirmCodeRedeemWithServer(),
            ObservableText = new ObservableClass<string>(locHelper.GetLocalizedString("panel_code_redeem_submit", LocalizedTextCategory.menu.ToString()))
        };
        confirmButton = confirmButtonFactory.Create(config, buttonArea);
        confirmButton.OverrideLoadingText(locHelper.GetLocalizedString("panel_code_redeem_redeeming", LocalizedTextCategory.menu.ToString()));
        // Clearing runs after the button exists because it also updates the button's state.
        ClearInputField();
    }

    public override void AfterInactivation()
    {
        base.AfterInactivation();
        // The null check and reset stop the button from being returned twice, since CleanPanel
        // does the same.
        if (confirmButton != null)
        {
            confirmButton.ReturnToPool();
            confirmButton = null;
        }
    }

    void ClearInputField()
    {
        inputField.text = string.Empty;
        UpdateButtonInteractable(inputField.text);
    }

    private void UpdateButtonInteractable(string withString)
    {
        // Both conditions must hold: a 7-character code stays inactive with the default minimum of
        // 8, and so does any code while the service is busy.
        var interactable = withString.Length >= minimumLength && !codeRedeem.IsBusy;
        buttonInteractionState.interactable = interactable;
        if (interactable)
            confirmButton.SetActive();
        else
            confirmButton.SetInactive();
    }

    /// <summary>
    /// No-argument form so it can be subscribed to BusyObservable.OnValueChanged in Factory.Create.
    /// </summary>
    private void UpdateButtonInteractable()
    {
        UpdateButtonInteractable(inputField.text);
    }

    public void SetTextField(bool selected)
    {
        textFieldSelected = selected;
        textFieldAnimator.SetBool("Selected", textFieldSelected);
    }

    public override void CleanPanel()
    {
        base.CleanPanel();

        if (confirmButton != null)
        {
            confirmButton.ReturnToPool();
            confirmButton = null;
        }

		// Undoes the subscription added in Factory.Create before the panel goes back to the pool.
		codeRedeem.BusyObservable.OnValueChanged -= UpdateButtonInteractable;
		pool.Release(this);
    }

    bool ConfirmCodeRedeemAttempt()
    {
        // Upper-cased so the check and the server see the same code whatever case was typed.
        var code = inputField.text.ToUpper();
        if (codeRedeem.CodeContainsIllegalCharacters(code))
        {
            messageModalFactory.Create(errorMalformedCode);
            return false;
        }
        return true;
    }

    ConfirmResult ConfirmCodeRedeemWithServer()
    {
        // The local check runs again here, and on failure no promise is returned.
        if (!ConfirmCodeRedeemAttempt())
            return new ConfirmResult(false, null);

        // Returned to the confirm button and settled only when the server reply and any reward
        // grant are done.
        var buttonPromise = new Deferred();      

        // Input stays blocked for the request; both the Fail and the Done handlers finish the
        // lens.
        var lens = inputBlock.RequestBlockInput();

        string code = inputField.text.ToUpper();
        var resultPromise = codeRedeem.RedeemCode(code);
        resultPromise.Fail((result) => {
            lens.Finish();
            messageModalFactory.Create(errorCouldNotConnectToServer);
            buttonPromise.Reject(new Exception());
        });
        resultPromise.Done((result) => {
            lens.Finish();
            switch (result.State)
            {
                // A code used locally or remotely gives the same code-in-use message.
                case CodeRedeemState.AlreadyUsedByLocalPlayer:
                    // fall through
                case CodeRedeemState.AlreadyUsedRemotely:
                    messageModalFactory.Create(errorCodeInUse);
                    buttonPromise.Reject(new Exception());
                    break;
                case CodeRedeemState.Invalid:
                    messageModalFactory.Create(errorInvalidCode);
                    buttonPromise.Reject(new Exception());
                    break;
                case CodeRedeemState.ValidAndAvailable:
                    // The button promise is tied to the reward-granted promise before the grant,
                    // so it follows whichever way the GiveReward result settles it.
                    buttonPromise.ResolveOrRejectWith(result.RewardGrantedPromise);
                    bool grantSuccess = GiveReward(result);
                    if (grantSuccess)
                    {
                        result.RewardGrantedPromise.Resolve();
                        confirmButton.SetPressed(false);
                    }
                    else
                    {
                        result.RewardGrantedPromise.Reject(new Exception());
                    }
                    break;
                default:
                    // Any other state is treated as a malformed code.
                    messageModalFactory.Create(errorMalformedCode);
                    buttonPromise.Reject(new Exception());
                    break;
            }
        });

        return new ConfirmResult(true, buttonPromise);
    }

    public bool GiveReward(CodeRedeemValidateResult result)
    {
        // The reward string is dash-separated: a type, then type-specific parts. Example:
        // 'character-5-X' splits into three parts and gives a fixed character X at star tier 5 and
        // level 1, while 'character-5' gives a lottery character of tier 5 from the general pool.
        string[] rewardInfo = result.RewardItem.Split('-');

        EconTransaction transaction = econTransactionFactory.Create();
        PendingRewards pending = null;
        CollectedRewards toDisplay = null;
        // An unknown type shows the invalid-response message and leaves pending null, so false is
        // returned.
        switch (rewardInfo[0])
        {
            case "character":
                if (ValidateRewardStringForCharacter(rewardInfo))
                {
                    pending = rewardManager.GetRewards(GetFixedCharacterRewards(rewardInfo), GetLotteryCharacterRewards(rewardInfo), null);
                }
                break;
            case "crystal":
                if (ValidateRewardStringForCrystal(rewardInfo))
                {
					pending = rewardManager.GetRewards(GetFixedCrystalRewards(rewardInfo), GetLotteryCrystalRewards(rewardInfo), null);
				}
                break;
            case "weapon":
                if (ValidateRewardStringForWeapon(rewardInfo))
                {
                    pending = rewardManager.GetRewards(GetFixedWeaponRewards(rewardInfo), GetLotteryWeaponRewards(rewardInfo), null);
                }
                break;
            default:
                messageModalFactory.Create(errorInvalidResponse);
                break;
        }
        if (pending != null)
        {
            // Rewards are collected only if at least one pending list is non-empty; otherwise the
            // content-not-found message shows.
            if (pending.pendingCharacterRewards.Count > 0 || pending.pendingCrystalRewards.Count > 0 || pending.pendingWeaponRewards.Count > 0)
            {
                // The transaction filled by collecting is the one reported to analytics.
                toDisplay = rewardManager.CollectRewards(transaction, RewardTypes.NONE);
                StartCoroutine(ClearInputWhileInRewardSequence(toDisplay));
                econTransactionAnalyticsReporter.ReportCodeRedeemedTransaction(transaction, result);
                return true;
            }
            else
            {
                messageModalFactory.Create(errorContentNotFound);
                return false;
            }
        }
        return false;
    }

    private IEnumerator ClearInputWhileInRewardSequence(CollectedRewards toDisplay)
    {
        sequencePanelService.RewardSequence(toDisplay, this);
        // The sequence starts first; the field is cleared a second later, which also re-evaluates
        // the button.
        yield return new WaitForSeconds(1f);
        ClearInputField();
    }

    bool ValidateRewardStringForCharacter(string[] characterInfo)
    {
        // A full inventory is reported before the string's format is checked.
        if (inventory.IsCharacterInventoryFull())
        {
            messageModalFactory.Create(errorCharacterInventoryFull);
            return false;
        }
        else
        {
            int starTier;
            // Requires a tier part that parses as an int, so 'character' alone or 'character-abc'
            // is rejected; this is what keeps int.Parse in the builders from throwing.
            if (characterInfo.Length < 2 || !Int32.TryParse(characterInfo[1], out starTier))
            {
                messageModalFactory.Create(errorInvalidResponse);
                return false;
            }
        }
        return true;
    }

    bool ValidateRewardStringForCrystal(string[] crystalInfo)
    {
        if (inventory.IsCrystalInventoryFull())
        {
            messageModalFactory.Create(errorCrystalInventoryFull);
            return false;
        }
        else
        {
            if (crystalInfo.Length < 1)
            {
                messageModalFactory.Create(errorInvalidResponse);
                return false;
            }
        }
        return true;
    }

    bool ValidateRewardStringForWeapon(string[] weaponInfo)
    {
        if (inventory.IsWeaponInventoryFull())
        {
            messageModalFactory.Create(errorWeaponInventoryFull);
            return false;
        }
        else
        {
            int starTier;
            if (weaponInfo.Length < 2 || !Int32.TryParse(weaponInfo[1], out starTier))
            {
                messageModalFactory.Create(errorInvalidResponse);
                return false;
            }
        }
        return true;
    }

	FixedRewards GetFixedCharacterRewards(string[] characterInfo) {
        // Exactly three parts give a fixed reward and any other count returns null, so two parts
        // fall to the lottery builder and four parts get a reward from neither builder.
        if (characterInfo.Length == 3)
        {
            FixedRewards fixedRewards = new FixedRewards();
            FixedCharacterReward character = new FixedCharacterReward();
            character.characterId = characterInfo[2];
            character.level = 1;
            int starTier = int.Parse(characterInfo[1]);
            character.starTier = starTier;
            fixedRewards.FixedCharacterRewards.Add(character);
            return fixedRewards;
        }
        return null;
    }

    FixedRewards GetFixedCrystalRewards(string[] crystalInfo)
    {
        // 'crystal-X' gives fixed crystal X, marked ready to open.
        if (crystalInfo.Length == 2)
        {
            FixedRewards fixedRewards = new FixedRewards();
            FixedCrystalReward crystal = new FixedCrystalReward();
            crystal.crystalId = crystalInfo[1];
            fixedRewards.IsCrystalReadyToOpen = true;
            fixedRewards.FixedCrystalRewards.Add(crystal);
            return fixedRewards;
        }
        return null;
    }

	FixedRewards GetFixedWeaponRewards(string[] weaponInfo) {
        if (weaponInfo.Length == 3)
        {
            FixedRewards fixedRewards = new FixedRewards();
            FixedWeaponReward weapon = new FixedWeaponReward();
            weapon.weaponId = weaponInfo[2];
            weapon.level = 1;
            int starTier = int.Parse(weaponInfo[1]);
            weapon.starTier = starTier;
            fixedRewards.FixedWeaponRewards.Add(weapon);
            return fixedRewards;
        }
        return null;
    }

    public ILotteryRewards GetLotteryCharacterRewards(string[] characterInfo)
    {
        // Two parts give one general-pool character at the parsed tier, with percentChance 1 as
        // the only entry.
        if (characterInfo.Length == 2)
        {
            LotteryRewards lottery = new LotteryRewards();
            LotteryCharacterReward character = new LotteryCharacterReward();
            character.percentChance = 1;
            character.characterRewardTags = new List<CharacterRewardTag> { CharacterRewardTag.GeneralPool };
            int starTier = int.Parse(characterInfo[1]);
            character.starTier = starTier;
            lottery.LotteryCharacterRewards.Add(character);
            return lottery;
        }
        return null;
    }

    public ILotteryRewards GetLotteryCrystalRewards(string[] crystalInfo)
    {
        // Only a bare 'crystal' reaches this branch, giving a general-pool crystal marked ready to
        // open.
        if (crystalInfo.Length == 1)
        {
            LotteryRewards lottery = new LotteryRewards();
            LotteryCrystalReward crystal = new LotteryCrystalReward();
            crystal.percentChance = 1;
            crystal.crystalRewardTags = new List<CrystalRewardTag> { CrystalRewardTag.GeneralPool };
            lottery.LotteryCrystalRewards.Add(crystal);
            lottery.IsCrystalReadyToOpen = true;
            return lottery;
        }
        return null;
    }

    public ILotteryRewards GetLotteryWeaponRewards(string[] weaponInfo)
    {
        // Same two-part form as characters, drawing a weapon from the general pool.
        if (weaponInfo.Length == 2)
        {
            LotteryRewards lottery = new LotteryRewards();
            LotteryWeaponReward weapon = new LotteryWeaponReward();
            weapon.percentChance = 1;
            weapon.weaponRewardTags = new List<WeaponRewardTag> { WeaponRewardTag.GeneralPool };
            int starTier = int.Parse(weaponInfo[1]);
            weapon.starTier = starTier;
            lottery.LotteryWeaponRewards.Add(weapon);
            return lottery;
        }
        return null;
    }

    // FACTORY
	public class Factory : IFactory<Action, CodeRedeemPanel>
	{
        [SwitchBladeInject]
		IInstantiator instantiator;
        [SwitchBladeInject]
        PoolingService pool;
        [SwitchBladeInject]
        Transform poolRoot;
        [SwitchBladeInject]
        BackButton.Factory backButtonFactory;
        [SwitchBladeInject]
        PanelNavigationController navController;
		
        public CodeRedeemPanel Create(Action onClose)
		{
            // Claimed from the pool under poolRoot, then pushed as a depth panel before its cancel
            // action, back button and busy subscription are set.
            CodeRedeemPanel panel = pool.Claim(Instantiate, poolRoot);
            navController.PushDepthPanel(panel);
            panel.onCancel = onClose;
            panel.backButton = backButtonFactory.Create(navController.PopPanel, navController.GetHighlight());
            // CleanPanel removes this subscription again.
            panel.codeRedeem.BusyObservable.OnValueChanged += panel.UpdateButtonInteractable;

			// Detached to the scene root.
			panel.transform.SetParent(null);
            return panel;
		}

        public CodeRedeemPanel Instantiate()
        {
            DepthPanel depthPanel = instantiator.InstantiatePrefabResourceForComponent<DepthPanel>("Prefabs/UI/CodeRedeemPanel");
            // Fails with an invalid cast if the prefab's DepthPanel is not a CodeRedeemPanel.
            CodeRedeemPanel panel = (CodeRedeemPanel)depthPanel;
            return panel;
        }
	}
}
