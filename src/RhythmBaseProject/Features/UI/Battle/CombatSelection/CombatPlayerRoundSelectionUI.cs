/*
 * Runs the switch-character control during the player's round. StartSelection shows the object,
 * refreshes the button state, clears the team buttons, hooks the press and click handlers and
 * returns a promise. EndSelection resolves that promise before animating out and destroying the
 * object. While enabled, it follows HUD piece changes and the switch-button highlight lenses. Both
 * feed UpdatePointyFinger, which shows a pointing finger only while the button is both highlighted
 * and active, building it after the intro animation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DALRARA.SwitchBlade.Util.Promise;
using RektTransform;
using DALRARA.SwitchBlade.Util.Lenses;
using Zenject;

public class CombatPlayerRoundSelectionUI : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject] CombatCharacterSelectionUI.Factory characterSelectionFactory;
    [SwitchBladeInject] TeamFacade teamFacade;
	[SerializeField] Animator animator;
	[SerializeField] Animator buttonAnimator;
    [SerializeField] ButtonListener buttonListener;
    [SerializeField] Button switchCharacterButton;

    [SwitchBladeInject] BattleHUD hud;
    
    List<CombatCharacterSelectionUI> characterSelectionUI = new List<CombatCharacterSelectionUI>();

    [SerializeField] RectTransform pointyFingerLocation;
    [SwitchBladeInject] CanvasCameraDepthHandler depthHandler;
    [SwitchBladeInject] PointyFinger.Factory pointyFingerFactory;

    PointyFinger pointyFinger;
    Coroutine waitToBuildPointyFinger;
    bool isHighlight;
    /// <summary>
    /// Whether the switch button is shown, which needs a second living character; written in
    /// UpdateSwitchButtonActive.
    /// </summary>
    bool isActive;
    Deferred selectionDeferred;

    protected override void Initialized()
    {
        // Any change of combat team clears the per-character buttons.
        teamFacade.CombatTeam.OnCombatTeamChanged += ResetTeamButtons;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        hud.OnPiecesChange += UpdateSwitchButtonActive;
        hud.HighlightSwitchButton.OnLensesChanged += UpdateHighlight;
        // Called once so a highlight already present when the object is enabled is picked up.
        UpdateHighlight();
    }

    void UpdateHighlight()
    {
        isHighlight = hud.HighlightSwitchButton.Lenses.Count > 0;
        UpdatePointyFinger();
    }
    
    void UpdateSwitchButtonActive()
    {
        var aliveCharacters = 0;
        var charactersOnTeam = teamFacade.CombatTeam.GetAllCombatCharacters();
        foreach (var character in charactersOnTeam)
        {
            if (!character.IsCharacterDead())
            {
                aliveCharacters++;
            }
        }
        // For example, three members with two dead leave one alive, so the button hides even if
        // the HUD allows it.
        isActive = aliveCharacters > 1 && !hud.GetSwitchButtonHidden();

        animator.SetBool("Active", isActive);
        UpdatePointyFinger();
    }

    void OnDisable()
    {
        hud.OnPiecesChange -= UpdateSwitchButtonActive;
        hud.HighlightSwitchButton.OnLensesChanged -= UpdateHighlight;
    }
    
    public IPromise StartSelection()
    {
        selectionDeferred = new Deferred();
        
        gameObject.SetActive(true);
        UpdateSwitchButtonActive();
        ResetTeamButtons();
        
        buttonListener.OnPressed += ButtonListener_OnPressed;
        switchCharacterButton.onClick.AddListener(SwitchTeammate);

		return selectionDeferred;
	}

	IEnumerator ExitCoroutine()
	{
		// Don't let them interact with it anymore!
		switchCharacterButton.interactable = false;
		animator.SetBool("Active", false);
		// The object is destroyed only after the animator has returned to its idle state, so the
		// exit animation plays out.
		while (!animator.GetCurrentAnimatorStateInfo(0).IsName("CombatSelectionUIIdle"))
		{
			yield return null;
		}
		gameObject.GameplayDestroy();
	}

	// Will destroy once the animation is over
	public void EndSelection()
	{
		if (selectionDeferred != null)
		{
			// The field is cleared before Resolve, so a second EndSelection, even one made from a
			// resolve callback, finds null and does not resolve the same promise again.
			var deferred = selectionDeferred;
			selectionDeferred = null;
			deferred.Resolve();
		}
		StartCoroutine(ExitCoroutine());
	}

	void ButtonListener_OnPressed(bool obj)
	{
		buttonAnimator.SetBool("Pressed", obj);
	}

	void ResetTeamButtons()
	{
		ClearTeamButtons();
	}

	void ClearTeamButtons()
	{
		// Destroys each button, back to front, then empties the list.
		for (int i = characterSelectionUI.Count - 1; i >= 0; i--)
		{
			characterSelectionUI[i].gameObject.GameplayDestroy();
		}
		characterSelectionUI.Clear();
	}

	void SwitchTeammate()
	{
		teamFacade.CombatTeam.TrySwitchCharacter(CharacterSwitchReason.Manual);
	}

    void UpdatePointyFinger()
    {
        if (isHighlight)
        {
            if (isActive)
            {
                // Both checks keep to a single finger: no build starts while one exists or one is
                // already pending.
                if (pointyFinger == null && waitToBuildPointyFinger == null)
                {
                    waitToBuildPointyFinger = StartCoroutine(SetupPointyFinger());
                }
            }
            else
            {
                // The coroutine clears its handle when it creates the finger, so a pending build
                // and a live finger do not exist together, and only one branch has work to do.
                if (waitToBuildPointyFinger != null)
                {
                    StopCoroutine(waitToBuildPointyFinger);
                    waitToBuildPointyFinger = null;
                }
                else if (pointyFinger != null)
                {
                    pointyFinger.EndPointyFinger();
                    pointyFinger = null;
                }
            }
        }
        else
        {
            if (pointyFinger != null)
            {
                pointyFinger.EndPointyFinger();
                pointyFinger = null;
            }
            if (waitToBuildPointyFinger != null)
            {
                StopCoroutine(waitToBuildPointyFinger);
                waitToBuildPointyFinger = null;
            }
        }
    }

    IEnumerator SetupPointyFinger()
    {
        // Waits until the "CombatSelectioUIIn" state has played through once, with normalizedTime
        // reaching 1.
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName("CombatSelectioUIIn") ||
               animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }
        // The finger renders one layer above this canvas and is turned and mirrored on X.
        pointyFinger = pointyFingerFactory.Create(depthHandler.Canvas.worldCamera, pointyFingerLocation, depthHandler.Layer + 1);
        pointyFinger.OverrideRotationAndScale(-100,new Vector3(-1, 1, 1));
        waitToBuildPointyFinger = null;
    }
    
    public class Factory : IFactory<CombatPlayerRoundSelectionUI>
    {
        [SwitchBladeInject] IInstantiator instantiator;

        public CombatPlayerRoundSelectionUI Create()
        {
            var instance =
                instantiator.InstantiatePrefabResourceForComponent<CombatPlayerRoundSelectionUI>("Prefabs/UI/CombatSelectionUI");
			return instance;
        }
    }
}
