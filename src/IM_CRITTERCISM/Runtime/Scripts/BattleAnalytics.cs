/*
 * Collects per-battle analytics. On initialization it takes the stored battle number, advances the
 * stored counter, subscribes to combat, round, grid-match and reward events, and writes encounter
 * details onto the shared analytics context. Rounds and grid matches are counted as their events
 * fire, and match time accumulates in Update only between battle start and battle end while combat
 * is not paused. The reward callback adds this battle's rounds and matches to the stored totals
 * and reports an end event carrying experience, outcome, durations and counts.
 */
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AnalyticsService;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;

public class BattleAnalytics : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private CombatDirector combatDirector;

    [SwitchBladeInject]
    private AnalyticsDataManager analyticsData;

    [SwitchBladeInject]
    private AnalyticsEventFactory analyticsEventFactory;

    [SwitchBladeInject]
    private IAnalyticsEventContext analyticsContext;

    [SwitchBladeInject]
    private CombatPauseGameService timeDilationManager;

    [SwitchBladeInject]
    private CombatSystem combatSystem;

    [SwitchBladeInject]
    private IGridInfo gridInfo;

    [SwitchBladeInject]
    private IEncounterInstance encounterInstance;

    [SwitchBladeInject]
    private BattleEndManager battleEndManager;

    string kParameterGameMode = "gameMode";
    string kParameterDifficultyDifferential = "difficultyDifferential";
    string kParameterGalaxyId = "gameGalaxyID";
    string kParameterZoneId = "gameZoneID";
    string kParameterNodeId = "gameNodeID";
    string kParameterMatchDuration = "matchDuration";
    string kParameterRoundNumber = "roundNumber";
    string kParameterTotalMatchNumber = "totalMatchNumber";
    string kParameterActiveBattleDuration = "activeBattleDuration";
    string kParameterBattleResult = "battleOutcome";
    string kParameterBattleEXP = "expGain";
    string kParameterEventType = "eventType";
    string kEventTypeBattleStart = "battleStart";
    string kEventTypeBattleEnd = "battleEnd";
    string kEventNameBattleEvent = "battleEvent";

    float matchDuration = 0;
    bool timeMatch = false;

    int roundNumber = 0;
    int totalMatchNumber = 0;

    [SwitchBladeInject]
    private TeamDifficultyHelper teamDifficultyHelper;

    long battleID;

    protected override void Initialized()
    {
        base.Initialized();

        combatDirector.OnBattleStart += CombatDirector_OnBattleStart;
        combatDirector.OnBattleEnd += CombatDirector_OnBattleEnd;
        battleEndManager.OnBattleEndReward += BattleEndManager_OnBattleEndReward;

        // The value read before the increment identifies this battle; the increment is saved at
        // once by the BattleID setter.
        battleID = analyticsData.BattleID;
        analyticsData.BattleID++;

        analyticsContext.OnWillReadParameters += AnalyticsContext_OnWillReadParameters;

        roundNumber = 0;
        combatSystem.CombatTurnManager.RoundStart += CombatTurnManager_RoundStart;
        gridInfo.GridEvents.OnMatchHandler += GridEvents_OnMatchHandler;

        // Encounter parameters are set only when an encounter instance is present; the
        // differential is left minus right difficulty, e.g. 12 and 9 give 3.
        if (encounterInstance != null)
        {
            analyticsContext.SetParam(kParameterGameMode, encounterInstance.EncounterSource.GameMode.ToString());
            analyticsContext.SetParam(kParameterDifficultyDifferential, encounterInstance.LeftTeam.Difficulty - encounterInstance.RightTeam.Difficulty);
            // Galaxy, zone and node IDs are added only for world-map encounter sources.
            if ((encounterInstance.EncounterSource) is WorldMapEncounterSource)
            {
                WorldMapEncounterSource worldMapEncouterSource = (WorldMapEncounterSource)encounterInstance.EncounterSource;
                analyticsContext.SetParam(kParameterGalaxyId, worldMapEncouterSource.GalaxyId);
                analyticsContext.SetParam(kParameterZoneId, worldMapEncouterSource.ZoneId);
                analyticsContext.SetParam(kParameterNodeId, worldMapEncouterSource.NodeId);
            }
        }
    }

    private void BattleEndManager_OnBattleEndReward(EncounterOutcome encounterOutcome, CollectedRewards collectedRewards)
    {
        // From here the stored cumulative totals, and so the average matches per round, include
        // this battle.
        analyticsData.RecordBattleTileMatches(roundNumber, totalMatchNumber);

        IAnalyticsEvent battleEndEvent = analyticsEventFactory.Create(kEventNameBattleEvent);
        // Sums the Value of every collected XP reward; an empty collection gives 0.
        int totalExpGain = collectedRewards.collectedXpRewards.Sum(xpReward => xpReward.Value);
        
        battleEndEvent.SetParam(kParameterEventType, kEventTypeBattleEnd);
        battleEndEvent.SetParam(kParameterBattleEXP, totalExpGain);
        battleEndEvent.SetParam(kParameterBattleResult, encounterOutcome.ToString());
        battleEndEvent.SetParam(kParameterMatchDuration, MatchDuration);
        battleEndEvent.SetParam(kParameterRoundNumber, roundNumber);
        battleEndEvent.SetParam(kParameterTotalMatchNumber, totalMatchNumber);
        // Active duration is the sum of both teams' active match durations.
        float activeBattleDuration = combatSystem.LeftTeamFacade.MatchCharacterAnalytics.ActiveMatchDuration +
                                     combatSystem.RightTeamFacade.MatchCharacterAnalytics.ActiveMatchDuration;
        battleEndEvent.SetParam(kParameterActiveBattleDuration, activeBattleDuration);
        battleEndEvent.Report(true);
    }

    private void GridEvents_OnMatchHandler(IEnumerable<Cell> matchingCells, Dictionary<TileID, IEnumerable<Tile>> tileIDMatches)
    {
        // One increment per match event, however many cells or tiles it covers.
        totalMatchNumber++;
    }

    private void CombatTurnManager_RoundStart()
    {
        roundNumber++;
    }

    private void AnalyticsContext_OnWillReadParameters()
    {
    }

    void CombatDirector_OnBattleStart()
    {
        // Turns on the timing done in Update.
        timeMatch = true;

        IAnalyticsEvent battleStart = analyticsEventFactory.Create(kEventNameBattleEvent);
        battleStart.SetParam(kParameterEventType, kEventTypeBattleStart);
        battleStart.Report(true);
    }

    void CombatDirector_OnBattleEnd(ICombatTeam winningTeam)
    {
        // Stops timing; the accumulated duration is kept for the end event built in the reward
        // callback.
        timeMatch = false;
    }

    void Update()
    {
        if (timeMatch)
        {
            if (!timeDilationManager.CombatPaused)
            {
                // Unscaled delta ignores Time.timeScale, and frames while combat is paused add
                // nothing.
                matchDuration += Time.unscaledDeltaTime;
            }
        }
    }

    public float MatchDuration
    {
        get
        {
            return matchDuration;
        }
    }
}
