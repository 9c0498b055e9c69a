/*
 * Runs combat turns one team at a time as a chain of promises and tracks the round number. Teams
 * are added with InstallTeamFacade, and that order is the turn order. RunTurn() picks the team at
 * turnControllerIndex and raises RoundStart before the first team. Once the turn's promise
 * settles, it advances the index, and after the last team it wraps to 0, raises the round number
 * and fires RoundEnd. RunTurn(team) works through a fixed sequence of controller steps with HUD
 * and camera lenses held around them, and its returned promise settles only after that sequence
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class CombatTurnManager : SwitchBladeInitializableBehaviour
{
    public delegate void ActiveTeamChange(ICombatTeam team);
    public event ActiveTeamChange OnActiveTeamChange = delegate { };
    public delegate void TurnStart(ICombatTeam activeTeam, int turnNumber);
    public event TurnStart OnTurnStart = delegate { };
    public delegate void TurnEnd(ICombatTeam activeTeam, int turnNumber);
    public event TurnEnd OnTurnEnd = delegate { };
    public event Action RoundStart = delegate { };
    public event Action RoundEnd = delegate { };

    [SwitchBladeInject] 
    private BattleHUD battleHud;
    [SwitchBladeInject] 
    private EnvironmentManager environmentManager;

    private readonly List<TeamFacade> controlledTeams = new List<TeamFacade>();
    /// <summary>
    /// Starts at 0, but Initialized sets it to 1, so observers see round 1 once the behaviour is
    /// initialized.
    /// </summary>
    private ObservableStruct<int> roundNumber = new ObservableStruct<int>(0);
    private int RoundNumber
    {
        get { return roundNumber.Current; }
        set { roundNumber.UpdateValue(value); }
    }

    public IObservableValue<int> ObservableRoundNumber
    {
        get { return roundNumber; }
    }

    /// <summary>
    /// Index into controlledTeams of the team that RunTurn() runs next; it goes back to 0 after the
    /// last team.
    /// </summary>
    private int turnControllerIndex;
    private TeamFacade activeTeamFacade;
    public TeamFacade ActiveTeamFacade
    {
        get { return activeTeamFacade; }
    }

    protected override void Initialized()
    {
        base.Initialized();
        RoundNumber = 1;
    }

	/// <summary>
	/// Teams take turns in the order they are installed here.
	/// </summary>
	public void InstallTeamFacade(TeamFacade teamFacade)
	{
	    controlledTeams.Add(teamFacade);
	}

    /// <summary>
    /// Turn sequence: begin initialization, hold the health-under-bar pause, prepare, pivot the
    /// camera, execute, release the pause, wait one second, then finalize the active team and then
    /// the other team. Each step returns a promise, so each waits for the one before it.
    /// </summary>
    public IPromise RunTurn(TeamFacade teamFacade)
    {
        activeTeamFacade = teamFacade;

        Snitch.Log("CombatTurnManager: RunTurn");
        var runTurnDeferred = new Deferred();

        OnActiveTeamChange(activeTeamFacade.CombatTeam);

        var teamDirection = activeTeamFacade.Direction;
        Lens pivotLens = null;

        var turnController = activeTeamFacade.CharacterTurnControl;
        // Uses the first installed team that is not the active one. First throws when there is
        // none, so RunTurn needs at least two installed teams.
        var otherTurnController =
            controlledTeams.Where(o => activeTeamFacade != o)
                .First()
                .CharacterTurnControl;
        Lens pauseHealthUnderBar = null;

        // The chain starts from an already resolved Deferred, so every step runs inside Then, and
        // a rejection at any step skips the rest and reaches Fail.
        new Deferred().Resolve()
            .Then(() =>
                  {
                      OnTurnStart(activeTeamFacade.CombatTeam, RoundNumber);
                      return turnController.BeginTurnInitialization();
                  })
            .Then(() =>
                  {
                      pauseHealthUnderBar = battleHud.RequestPauseHealthUnderBar();

                      return turnController.PrepareTurnAction();
                  })
            .Then(() =>
                  {
                      // The camera pivots toward the side opposite the team. A Left team gets the
                      // right pivot lens, which in the controller is -pivotAmount; both lenses use
                      // priority 1.
                      if (teamDirection == Direction.Left)
                      {
                          pivotLens = environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.RequestPivotRightLens(1);
                      }
                      else if (teamDirection == Direction.Right)
                      {
                          pivotLens = environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.RequestPivotLeftLens(1);
                      }

                      return turnController.ExecuteTurnAction();
                  })
            .Then(() =>
                  {
                      OnTurnEnd(teamFacade.CombatTeam, RoundNumber);
                      pauseHealthUnderBar.Finish();
                      // Waits one second after the turn ends before finalizing. The active team
                      // finalizes before the other team.
                      return CountDown(1).Then(() => turnController.EndTurnFinalization())
                                         .Then(() => otherTurnController.EndTurnFinalization());
                  })
            .Done(() =>
                  {
                      // The pivot lens is held from execution until both teams have finalized, and
                      // only then is the caller's promise resolved.
                      pivotLens.Finish();
                      runTurnDeferred.Resolve();
                  })
            .Fail(e =>
                  {
                      Snitch.Log("Turn ended because: " + e.Message);
                      runTurnDeferred.Reject(e);
                  });

        return runTurnDeferred;
    }

    /// <summary>
    /// Example with two teams: at index 0 it fires RoundStart and runs team 0; when that settles
    /// the index becomes 1. Team 1 runs next, and when it settles the index becomes 2, which is at
    /// least the count of 2, so it resets to 0, RoundNumber goes from 1 to 2 and RoundEnd fires.
    /// </summary>
    public IPromise RunTurn()
    {
        Snitch.Log("CombatTurnManager: Running turn for turn number: " + turnControllerIndex);

        if (turnControllerIndex == 0)
        {
            RoundStart();
        }
        var promise = RunTurn(controlledTeams[turnControllerIndex]);
        // Always runs on rejection too, so a failed turn still moves play to the next team.
        promise.Always(() =>
                       {
                           turnControllerIndex++;
                           if (turnControllerIndex >= controlledTeams.Count)
                           {
                               turnControllerIndex = 0;
                               RoundNumber++;
                               RoundEnd();
                           }
                       });
        return promise;
    }

    /// <summary>
    /// Resolves the returned promise after the given number of seconds, using a coroutine on this
    /// behaviour.
    /// </summary>
    private IPromise CountDown(float seconds)
    {
        var countdownDeferred = new Deferred();
        StartCoroutine(ResolveAfterSeconds(seconds, countdownDeferred));
        return countdownDeferred;
    }

    private IEnumerator ResolveAfterSeconds(float seconds, Deferred countdownDeferred)
    {
        yield return new WaitForSeconds(seconds);
        countdownDeferred.Resolve();
    }
}
