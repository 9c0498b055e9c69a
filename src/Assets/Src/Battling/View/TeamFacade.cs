/*
 * Gives view code one component that exposes a team's combat services, each filled by injection.
 * MatchTimer is optional and may stay null. Two properties are computed on every read: rhythm info
 * from the team's current character system, and location data requested from the environment
 * manager using this team's direction.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class TeamFacade : MonoBehaviour
{
    /// <summary>
    /// Read through CurrentCharacterSystem each time, so it follows whichever character is current.
    /// </summary>
    public IRhythmSystemInformationProvider RhythmSystemInfo
    {
        get
        {
            return CombatTeam.CurrentCharacterSystem.AttackRhythmSystem;
        }
    }
    [SwitchBladeInject]
    public ICombatTeam CombatTeam { get; private set; }
    [SwitchBladeInject]
    public IMayhemSystemInformation MayhemSystemInformation { get; private set; }
    [SwitchBladeInject]
    public IDefenceSystemInfo DefenseSystemInfo { get; private set; }
    [SwitchBladeInjectOptional]
    public IMatchTimer MatchTimer { get; private set; }
    [SwitchBladeInject]
    public ICombatAbilityProcessor CombatAbilityProcessor { get; private set; }
    [SwitchBladeInject]
    public ICharacterControllerTargeter CharacterSystemTargetter { get; private set;}
    [SwitchBladeInject]
    public Direction Direction { get; private set; }
    [SwitchBladeInject]
    public ICombatTurnController CharacterTurnControl { get; private set; }
    [SwitchBladeInject]
    private EnvironmentManager environmentManager;
    /// <summary>
    /// Needs Direction and environmentManager injected before the first read.
    /// </summary>
    public EnvironmentCharacterLocationData EnvironmentCharacterLocationData
    {
        get
        {
            return environmentManager.RequestEnvironmentCharacterLocationData(Direction);
        }
    }
    [SwitchBladeInject]
    public MatchTeamAnalytics MatchCharacterAnalytics { get; private set; }
}
