/*
 * Owns the turn loop between the encounter's two teams and reports how the battle ends.
 * Initialization creates the turn manager and builds the player team facing right and the AI team
 * facing left under one parent object. It installs both teams in the turn manager and points each
 * team's targeter at the other. StartCombat blocks automatic character switching on both teams and
 * runs one turn at a time until a team is dead. It then resolves the outcome promise, possibly
 * after offering the player a rewarded video that can revive their team.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;
using UnityEngine;

/// <summary>
/// High level manager of combat. Directs shift in battle to battle end if necessary.
/// </summary>
public class CombatSystem : SwitchBladeInitializableBehaviour
{
    CombatTurnManager combatTurnManager;

    TeamFacade leftTeamFacade;
    TeamFacade rightTeamFacade;

    [SwitchBladeInject]
    IInstantiator instantiator;

    [SwitchBladeInject]
    MMMCombatTeamInstaller.CustomCombatTeamFactory combatTeamFactory;

    [SwitchBladeInject]
    RewardVideoModalDefeat.Factory rewardVideoModalDefeatFactory;

    [SwitchBladeInject]
    EnvironmentManager environmentManager;

    [SwitchBladeInject]
    IEncounterInstance encounterInstance;

    [SwitchBladeInject]
    TutorialTracker tutorialTracker;

    [SwitchBladeInject]
    MMMWaterfallAdManager mmmAdManager;

    /// <summary>
    /// Each accessor calls Initialize before returning its field. A team's own setup reads StatBag
    /// and GlobalVisualStatusEffectBag, so it gets objects from this component even when it runs
    /// first.
    /// </summary>
    public StatBag StatBag
    {
        get
        {
            Initialize();
            return globalStatBag;
        }
    }
    /// <summary>
    /// Root stat bag with a null parent; each team's bag is created with this one as its parent.
    /// </summary>
    StatBag globalStatBag = new StatBag(null);

    public TeamFacade LeftTeamFacade
    {
        get
        {
            Initialize();
            return leftTeamFacade;
        }
    }

    public TeamFacade RightTeamFacade
    {
        get
        {
            Initialize();
            return rightTeamFacade;
        }
    }

    public CombatTurnManager CombatTurnManager
    {
        get
        {
            Initialize();
            return combatTurnManager;
        }
    }

    public VisualStatusEffectBag GlobalVisualStatusEffectBag
    {
        get
        {
            Initialize();
            return globalVisualStatusEffectBag;
        }
    }
    VisualStatusEffectBag globalVisualStatusEffectBag = new VisualStatusEffectBag(null);

    /// <summary>
    /// Created in Initialized and returned by every StartCombat call; the loop or the reward-video
    /// decision resolves it with the outcome.
    /// </summary>
    private DALRARA.SwitchBlade.Util.Promise.Deferred<EncounterOutcome> CombatFinishedDeferred;

    protected override void Initialized()
    {
        CombatFinishedDeferred = new DALRARA.SwitchBlade.Util.Promise.Deferred<EncounterOutcome>();

        combatTurnManager = instantiator.InstantiateComponentOnNewGameObject<CombatTurnManager>();

        //Combat Participants should be parented to CombatSystem
        GameObject gameObjectParent = new GameObject("CombatTeams");
        // A new parent object under this component holds both team hierarchies.
        gameObjectParent.transform.SetParent(this.transform);

        //Left Team
        leftTeamFacade = combatTeamFactory.Create(gameObjectParent.transform, encounterInstance.LeftTeam, TeamType.Player, Direction.Right);
        combatTurnManager.InstallTeamFacade(leftTeamFacade);

        //Right Team
        rightTeamFacade = combatTeamFactory.Create(gameObjectParent.transform, encounterInstance.RightTeam, TeamType.AI, Direction.Left);
        combatTurnManager.InstallTeamFacade(rightTeamFacade);

        // Targeting is set only after both facades exist, because each takes the other as its
        // opponent.
        leftTeamFacade.CharacterSystemTargetter.ConfigureTargets(leftTeamFacade, rightTeamFacade);
        rightTeamFacade.CharacterSystemTargetter.ConfigureTargets(rightTeamFacade, leftTeamFacade);
    }

    private bool combatStarted = false;
    /// <summary>
    /// Repeated calls return the same promise without starting a second loop. Each team adds the
    /// lens requested here to its blocking list, which holds off automatic character switching on
    /// that team.
    /// </summary>
    public IPromise<EncounterOutcome> StartCombat()
    {
        if (!combatStarted)
        {
            combatStarted = true;
            leftTeamFacade.CombatTeam.RequestPreventAutoCharacterSwitchLens();
            rightTeamFacade.CombatTeam.RequestPreventAutoCharacterSwitchLens();
            CombatLoop();
        }
        return CombatFinishedDeferred;
    }

    /// <summary>
    /// Each pass runs one turn. Whether the turn promise resolves or rejects, the callback either
    /// starts the next pass or decides the outcome, so turns run strictly one after another.
    /// </summary>
    private void CombatLoop()
    {
        //Main combat loop
        combatTurnManager.RunTurn()
            .Always(() =>
            {
                bool combatFinished = CheckForCombatEnd();

                if (!combatFinished)
                {
                    CombatLoop();
                }
                else
                {
                    // Defaults to win: reaching this branch with the left team alive means the
                    // right team is dead.
                    EncounterOutcome outcome = EncounterOutcome.win;

                    // When the player team is dead, the modal is offered only if it hasn't been
                    // offered this battle, the tutorial is complete and a rewarded video is
                    // available. The promise then stays pending until the player decides.
                    if (leftTeamFacade.CombatTeam.IsTeamDead() && !offeredRewardVideo && tutorialTracker.IsComplete.Current &&  mmmAdManager.RewardedVideoIsAvailable("battle_end_lose_reward_video"))
                    {
                        RewardVideoModalDefeat modal = rewardVideoModalDefeatFactory.Create();
                        modal.OnDecision += WatchedRewardVideo;
                    }
                    else if (leftTeamFacade.CombatTeam.IsTeamDead())
                    {
                        // If both teams are dead at once, the result is a loss, because the left
                        // team is checked first.
                        outcome = EncounterOutcome.loss;
                        CombatFinishedDeferred.Resolve(outcome);
                    }
                    else
                    {
                        CombatFinishedDeferred.Resolve(outcome);
                    }
                }
            });
    }

    bool CheckForCombatEnd()
    {
        if (leftTeamFacade.CombatTeam.IsTeamDead() || rightTeamFacade.CombatTeam.IsTeamDead())
        {
            return true;
        }
        return false;
    }

    bool offeredRewardVideo = false;
    /// <summary>
    /// Receives the modal's decision. Watching heals the current player character by its full max
    /// health and restarts the loop, so the next end check sees a living team. Declining resolves
    /// the battle as a loss.
    /// </summary>
    void WatchedRewardVideo(bool rewardVideoWatched)
    {
        //Player should only have the option to watch the reward video once per battle
        offeredRewardVideo = true;

        if (rewardVideoWatched)
        {
            Snitch.Log("Team revived");

            //When a team has been revived, the team needs to have a way to heal back, a good option is to heal the current character
            var characterSystem = LeftTeamFacade.CombatTeam.CurrentCharacterSystem;
            characterSystem.Heal(characterSystem.CombatCharacterInstance.MaxHealth);

            //Team has been revived
            CombatLoop();
        }
        else
        {
            EncounterOutcome outcome = EncounterOutcome.loss;
            CombatFinishedDeferred.Resolve(outcome);
        }


    }

    /// <summary>
    /// Creates a CombatSystem on a new GameObject through the Zenject instantiator, so its fields
    /// are injected.
    /// </summary>
    public class Factory : IFactory<CombatSystem>
    {
        [SwitchBladeInject]
        IInstantiator instantiator;

        public CombatSystem Create()
        {
            return instantiator.InstantiateComponentOnNewGameObject<CombatSystem>();
        }
    }
}
