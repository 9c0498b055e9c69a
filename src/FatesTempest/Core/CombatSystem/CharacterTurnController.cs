/*
 * Runs the player's timed match phase of a combat turn. PrepareTurn waits for a settled board,
 * opens round selection and unlocks the board, then holds the timer until the first board move or
 * an advance-on-tap tile. Matches and taps extend the timer by awards that shrink after each use.
 * When the timer reaches zero, it locks the board, waits for the board to settle and the ability
 * processor to go idle, and takes an attack-gain lock that the next PrepareTurn releases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using System.Linq;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using System;
using TileMatchingSystem = DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

using Logs;

[Serializable]
public class CharacterTurnControllerSettings
{
	/// <summary>
	/// Match time passed to SetMatchTime at the start of each turn and again when mayhem switches
	/// on.
	/// </summary>
	public float TimerTime = 4.0F;
	/// <summary>
	/// Divisor applied to the next match or tap award after each one, so with 1.1 a tap award of
	/// 0.2 falls to about 0.182, then 0.165.
	/// </summary>
	public float MatchAndTapDecay = 1.1F;
	public float TimeMatchIncrease = 0.05F;
	public float TimeTapIncrease = 0.2F;
	public float TimeDelayAfterIncrease = 0.3f;
}

public class CharacterTurnController : BaseTurnController
{
	[SwitchBladeInject]
	private ITileQuery tileQuery;

	[SwitchBladeInject]
	private ICombatTeam combatTeam;

	private AttackRhythmSystem attackRhythmSystem;

	[SwitchBladeInject]
	private MMMTeamController characterController;

	/// <summary>
	/// Kept across turns: PrepareTurn finishes it, and replaces it with a fresh lock at the end of
	/// its run.
	/// </summary>
	Lens lockAttackGain = new Lens();
	
	[SwitchBladeInject]
	private IGridInfo gridInfo;
	
	[SwitchBladeInject]
	private IGridAction gridAction;

	[SwitchBladeInject]
	private MatchTimer matchTimer;

	[SwitchBladeInject]
	private MayhemSystem mayhemSystem;

	[SwitchBladeInject]
	private CombatPlayerRoundSelectionUI.Factory combatRoundSelectionFactory;

	[SwitchBladeInject]
	private BattleHUD battleHud;
	
	[SwitchBladeInject]
	private ICombatAbilityProcessor combatAbilityProcessor;

	[SwitchBladeInject]
	public CharacterTurnControllerSettings characterTurnControllersettings; 
	
	/// <summary>
	/// Current normalized timer awards; reset from settings each turn and divided by
	/// MatchAndTapDecay after each use.
	/// </summary>
	private float normalizedTimeToIncreaseByTapping;
	private float normalizedTimeToIncreaseByMatching;

	private Lens blackOutBoardLens = new Lens();
	private Lens lockGridLens = new Lens();
	
	protected override void Initialized()
	{
		base.Initialized();
	}

	public override IPromise BeginTurnInitialization()
	{
		return new Deferred().Resolve();
	}

	public override IPromise EndTurnFinalization()
	{
		var deferred = new Deferred();
		StartCoroutine(FinalizeTurn(deferred));
		return deferred;
	}
	
	private IEnumerator FinalizeTurn(Deferred deferred)
	{
		// The promise waits only when a dead current character was switched out, polling each
		// frame until the new current character is in its target position.
		if (combatTeam.SwitchCharacterIfCharacterDead())
		{
			while (!combatTeam.CurrentCharacterSystem.IsInTargetPosition.Current) 
			{ 
				yield return null;
			}
		}
		deferred.Resolve();
	}

	protected override IEnumerator PrepareTurn()
	{
		IPromise turnStartboardSettledPromise = gridInfo.GridEvents.BoardSettled();
		while (!turnStartboardSettledPromise.IsResolved())
		{
			yield return null;
		}

		// Releases the attack-gain lock taken at the end of the previous turn; the initial lens is
		// finished here too if still open.
		if (!lockAttackGain.IsFinished)
		{
			lockAttackGain.Finish();
		}
        Snitch.Log("PrepareTurn", (UnityEngine.Object)null);

        CombatPlayerRoundSelectionUI roundSelection = combatRoundSelectionFactory.Create();
		roundSelection.StartSelection();

		UnlockBoard();

		float timeToMatch = characterTurnControllersettings.TimerTime;
		matchTimer.SetMatchTime(timeToMatch);
		
		// The timer is held stopped until the player first moves the board; this lens is finished
		// only after that wait.
		var stopTimerLens = matchTimer.RequestStopTimerLens();

		normalizedTimeToIncreaseByMatching = characterTurnControllersettings.TimeMatchIncrease;
		normalizedTimeToIncreaseByTapping = characterTurnControllersettings.TimeTapIncrease;

		Lens BlackOutToplens = battleHud.RequestBlackOutTop();

		// Subscribe to match events from the tile matching system and update ones we want to
		TileMatchingSystem.MatchEventDelegate onMatchHandler = (IEnumerable<TileMatchingSystem.Cell> matchingCells, Dictionary<TileMatchingSystem.TileID, IEnumerable<TileMatchingSystem.Tile>> tileIDMatches) =>
		{
			// Starts true and is ANDed per tile, so one matched tile without IncreasesTimerOnMatch
			// blocks the award for the whole match.
			bool ShouldIncreaseTimer = true;
			foreach (var tileMatches in tileIDMatches)
			{
				foreach (var tile in tileMatches.Value)
				{
					var mmmTile = (MMMTile)tile;
					ShouldIncreaseTimer &= mmmTile.IncreasesTimerOnMatch;
				}
			}
			
			if (ShouldIncreaseTimer)
			{
				IncreaseTimerByMatch();
			}
		};

		Boolean forceAdvanceTurn = false;
		TileMatchingSystem.TileTappedDelegate OnTapHandler = (TileMatchingSystem.Tile tile) =>
		{
			MMMTile mmmTile = (MMMTile)tile;

			if (mmmTile.IncreasesTimerOnTap)
			{
				IncreaseTimerByTap();
			}
			
			if (mmmTile.HasTag(TileTags.advanceOnTap))
			{
				forceAdvanceTurn = true;
			}
		};

		System.Action MayhemSwitchHandler = () =>
		{
			if (mayhemSystem.GetMayhemState().Current == MayhemState.ON)
			{
				// Switching mayhem on mid-turn resets the match time to the turn's full timer
				// value.
				matchTimer.SetMatchTime(timeToMatch * 1f);
			}
		};
		mayhemSystem.GetMayhemState().OnValueChanged += MayhemSwitchHandler;
		
		// Add match event
		gridInfo.GridEvents.OnMatchHandler += onMatchHandler;
		gridInfo.TapTileMessaging.OnTileTappedHandler += OnTapHandler;
	
		gridInfo.GridEvents.BoardMoved();

		IPromise boardMovedPromise = gridInfo.GridEvents.BoardMoved();

		// Leaves the wait on the first board move, or as soon as a tile tagged advanceOnTap is
		// tapped.
		while (!boardMovedPromise.IsResolved() && !forceAdvanceTurn)
		{
			yield return null;
		}
		
		roundSelection.EndSelection();
		
		attackRhythmSystem = combatTeam.CurrentCharacterSystem.AttackRhythmSystem;

		// Lets queued abilities run while the timer counts down; held until the board settles at
		// turn end.
		var combatAbilityProcessLens = combatAbilityProcessor.RequestAutoProcessLens();

		BlackOutToplens.Finish();
        Snitch.Log("PrepareTurn2", (UnityEngine.Object)null);

        stopTimerLens.Finish();
		bool matchTimerDone = false;

		System.Action matchTimerDoneAction = () =>
		{
			if (matchTimer.TimeLeftNormalized.Current == 0)
			{
				matchTimerDone = true;
			}
		};
		matchTimer.TimeLeftNormalized.OnValueChanged += matchTimerDoneAction;

		while (!matchTimerDone)
		{
			yield return null;
		}
		matchTimer.TimeLeftNormalized.OnValueChanged -= matchTimerDoneAction;
		
		// Unsubscribe match event
		gridInfo.GridEvents.OnMatchHandler -= onMatchHandler;
		
		gridInfo.TapTileMessaging.OnTileTappedHandler -= OnTapHandler;

		LockBoard();
		mayhemSystem.GetMayhemState().OnValueChanged -= MayhemSwitchHandler;

		yield return new WaitForSeconds(1);

		IPromise turnEndboardSettledPromise = gridInfo.GridEvents.BoardSettled();

		// Loops until both conditions hold: the board has settled and the ability processor
		// reports idle.
		while (!turnEndboardSettledPromise.IsResolved() || !combatAbilityProcessor.Idle)
		{
			yield return null;
		}

		combatAbilityProcessLens.Finish();
		lockAttackGain = characterController.RequestLockAttackGainLens();
	}

	protected override IEnumerator ExecuteTurn()
	{
		yield return null;
		if (mayhemSystem.GetMayhemState().Current == MayhemState.ON)
		{
			mayhemSystem.ResetPoints();
		}
	}
	
	public void LockBoard()
	{
		gridInfo.CellDragHandler.EndAllTouches();
		// An unresolved blackout is finished before its replacement is requested, so only one
		// bottom blackout lens stays open.
		if (!blackOutBoardLens.Promise.IsResolved())
		{
			blackOutBoardLens.Finish();
		}
		blackOutBoardLens = battleHud.RequestBlackOutBottom();

		if (lockGridLens != null && !lockGridLens.IsFinished)
		{
			lockGridLens.Finish();
		}
		lockGridLens = gridAction.GridManipulation.LockGrid(null);
	}
	
	/// <summary>
	/// Finishes whichever blackout and grid-lock lenses are still open without replacing them, so a
	/// second call in a row finishes nothing.
	/// </summary>
	public void UnlockBoard()
	{
		if (!blackOutBoardLens.Promise.IsResolved())
		{
			blackOutBoardLens.Finish();
		}

		if (lockGridLens != null && !lockGridLens.IsFinished)
		{
			lockGridLens.Finish();
		}
	}
	
	/// <summary>
	/// Adds the current tap award, then shrinks the next one by MatchAndTapDecay and extends the
	/// pause; matching follows the same steps with its own award.
	/// </summary>
	private void IncreaseTimerByTap()
	{
		matchTimer.AddTimeNormalized(normalizedTimeToIncreaseByTapping);
		normalizedTimeToIncreaseByTapping /= characterTurnControllersettings.MatchAndTapDecay;
		matchTimer.AddToPauseTime(characterTurnControllersettings.TimeDelayAfterIncrease);
	}

	private void IncreaseTimerByMatch()
	{
		matchTimer.AddTimeNormalized(normalizedTimeToIncreaseByMatching);
		normalizedTimeToIncreaseByMatching /= characterTurnControllersettings.MatchAndTapDecay;

		matchTimer.AddToPauseTime(characterTurnControllersettings.TimeDelayAfterIncrease);
	}
}
