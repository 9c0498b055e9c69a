/*
 * Runs one combat encounter from setup to leaving the scene. Initialization applies the
 * encounter's extra tiles, starting grid and scripted logic prefabs, then starts a coroutine. The
 * coroutine shows the versus panel, plays an optional start dialog, waits for the HUD to settle,
 * raises OnBattleStart and waits for the combat system's outcome, playing an optional dialog on a
 * win. FinishCombat is reached from there or from the pause panel's return-to-menu as a
 * withdrawal. It raises the matching dispatcher, builds CombatResults and raises OnBattleEnd. Once
 * the battle-end manager's promise settles, it loads the next scene or the menu.
 */
using System.Collections;
using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.SafeCoroutine;
using Zenject;
using UnityEngine;
using DALRARA.SwitchBlade.AnalyticsService;

public class CombatDirector : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    BattleHUD battleHud;

    [SwitchBladeInject]
    MMMTileManager tileManager;

    [SwitchBladeInject]
    VersusPanel.Factory versusPanelFactory;

    [SwitchBladeInject]
    IInstantiator instantiator;

    [SwitchBladeInject]
    CombatSystem combatSystem;

    [SwitchBladeInject]
    BattleEndManager battleEndManager;

    [SwitchBladeInject]
    PausePanel pausePanel;

    [SwitchBladeInject]
    RenroRiaDialogService dialogService;

    [SwitchBladeInject]
    IGridAction gridAction;

    [SwitchBladeInject]
    AsyncLoadManager loadManager;

    [SwitchBladeInject]
    RenroRiaSceneDatabase sceneDatabase;

    [SerializeField]
    BaseDispatcher battleLossDispatcher;

    [SerializeField]
    BaseDispatcher battleVictoryDispatcher;

    [SerializeField]
    BaseDispatcher battleWithdrewDispatcher;

    [SerializeField]
    BaseDispatcher combatShowRewardFinishedDispatcher;

    [SwitchBladeInject]
    IEncounterInstance combatEncounter;

    [SwitchBladeInjectOptional]
    AnalyticsEventFactory analyticsEventFactory;

    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check.
    /// </summary>
    public event Action OnBattleStart = () => { };
    public event BattleEndDelegate OnBattleEnd = (winningTeam) => {};

    public delegate void BattleEndDelegate(ICombatTeam winningTeam);

    protected override void Initialized()
    {
        pausePanel.OnReturnToMenu += PausePanel_OnReturnToMenu;

        // EncounterScripting may be null, so each of its uses below is guarded. Extra tiles are
        // set up before the grid is initialized.
        if (combatEncounter.EncounterScripting != null && combatEncounter.EncounterScripting.ExtraTileSettings != null)
        {
            tileManager.SetupExtraTiles(combatEncounter.EncounterScripting.ExtraTileSettings);
        }

        if (combatEncounter.EncounterScripting != null && combatEncounter.EncounterScripting.HasStartingGrid)
        {
            gridAction.InitializeGrid(combatEncounter.EncounterScripting.StartingGrid);
        }
        else
        {
            // Without a scripted starting grid, the grid action receives null.
            gridAction.InitializeGrid(null);
        }

        if (combatEncounter.EncounterScripting != null)
        {
            // Each scripted combat-logic prefab is created through the Zenject instantiator, so
            // its dependencies are injected.
            foreach (GameObject gameObject in combatEncounter.EncounterScripting.CombatLogic)
            {
                instantiator.InstantiatePrefab(gameObject);
            }
        }

        // Combat runs as a coroutine, so each wait below spans frames instead of blocking.
        StartCoroutine(DirectCombat());
    }

    IEnumerator DirectCombat()
    {
        yield return ShowVersusPanel();

        // The start dialog is skipped when no id is set. If StartDialog returns null, the
        // coroutine moves on without waiting.
        if (!String.IsNullOrEmpty(combatEncounter.DialogInformation.StartCombatDialogId))
        {
            IPendingDialog tutorialDialog1 = dialogService.StartDialog(combatEncounter.DialogInformation.StartCombatDialogId);
            if (tutorialDialog1 != null)
            {
                while (tutorialDialog1.HasFinished.IsPending())
                {
                    yield return null;
                }
            }
        }

        // OnBattleStart is raised only after the HUD promise has resolved.
        IPromise battleHUDAnimating = battleHud.GetHUDSettled();
        while (!battleHUDAnimating.IsResolved())
        {
            yield return null;
        }

        OnBattleStart();

        // StartCombat returns the combat system's outcome promise. The coroutine yields once per
        // frame until it is no longer pending and then reads Result.
        IPromise<EncounterOutcome> combatDeferred = combatSystem.StartCombat();
        while (combatDeferred.IsPending())
        {
            yield return null;
        }

        // Only a win can play an end dialog; other outcomes go straight to FinishCombat.
        if(combatDeferred.Result == EncounterOutcome.win)
        {
            if (!String.IsNullOrEmpty(combatEncounter.DialogInformation.WinCombatDialogId))
            {
                IPendingDialog tutorialDialog1 = dialogService.StartDialog(combatEncounter.DialogInformation.WinCombatDialogId);
                if (tutorialDialog1 != null)
                {
                    while (tutorialDialog1.HasFinished.IsPending())
                    {
                        yield return null;
                    }
                }
            }
        }

        FinishCombat(combatDeferred.Result);
    }

    IEnumerator ShowVersusPanel()
    {
        // The lens keeps pausing disabled while the versus panel plays. It is finished only after
        // the panel has completed, been hidden and moved fully offscreen.
        Lens disablePause = battleHud.RequestDisablePause();

        ISequencePanel versusPanel = versusPanelFactory.Create(
            combatEncounter.LeftTeam.Characters,
            combatEncounter.RightTeam.Characters
        );
        versusPanel.SetActive(true, true);
        while (!versusPanel.IsComplete())
        {
            yield return null;
        }

        versusPanel.SetActive(false, false);

        while (!versusPanel.IsFinishedAndOffscreen())
        {
            yield return null;
        }

        disablePause.Finish();
    }

    /// <summary>
    /// Leaving through the pause menu ends the battle as a withdrawal.
    /// </summary>
    void PausePanel_OnReturnToMenu()
    {
        FinishCombat(EncounterOutcome.withdrew);
    }

    //Exit Combat with certain outcome
    public void FinishCombat(EncounterOutcome outcome)
    {
        //Ensure combat is only finalized once
        if (combatEncounter.CompletionPromise.IsPending())
        {
            // These steps run only while the encounter's completion promise is still pending. An
            // outcome other than loss, win or withdrew raises no dispatcher.
            battleHud.RequestDisablePause();
            Snitch.Log("Battle Ended");
            if (outcome == EncounterOutcome.loss)
            {
                battleLossDispatcher.Dispatch();
            }
            else if (outcome == EncounterOutcome.win)
            {
                battleVictoryDispatcher.Dispatch();
            }
            else if(outcome == EncounterOutcome.withdrew)
            {
                battleWithdrewDispatcher.Dispatch();
            }
        }

        // Building the results, raising OnBattleEnd and starting the battle end below happen
        // whether or not the pending check above passed.
        CombatResults results = new CombatResults();
        results.outcome = outcome;
        results.encounterInstance = combatEncounter;

        //Update combat results
        if (outcome == EncounterOutcome.win)
        {
            // The left team is the player side, so a win makes it the winner and a loss makes the
            // right team the winner. For a withdrawal neither team is assigned here.
            results.winningTeam = combatSystem.LeftTeamFacade.CombatTeam;
            results.losingTeam = combatSystem.RightTeamFacade.CombatTeam;
        }
        else if (outcome == EncounterOutcome.loss)
        {
            results.losingTeam = combatSystem.LeftTeamFacade.CombatTeam;
            results.winningTeam = combatSystem.RightTeamFacade.CombatTeam;
        }

        //Dispatch combat end
        OnBattleEnd(results.winningTeam);

        //Inform listeners that combat has ended with specified results, handle results and load next scene.
        battleEndManager.StartBattleEnd(results)
            .Always(() =>
            {
                // Runs whether the battle-end promise resolves or rejects. The reward-finished
                // dispatcher fires before the scene load is requested.
                combatShowRewardFinishedDispatcher.Dispatch();

                // An encounter source with no scene to advance to sends the player back to the
                // menu scene.
                if(combatEncounter.EncounterSource.SceneToAdvanceTo != null)
                {
                    loadManager.TryLoadSceneAsync(combatEncounter.EncounterSource.SceneToAdvanceTo.Scene.RuntimePath);
                }
                else
                {
                    loadManager.TryLoadSceneAsync(sceneDatabase.Menu.Scene.RuntimePath);
                }
            });
    }
}
