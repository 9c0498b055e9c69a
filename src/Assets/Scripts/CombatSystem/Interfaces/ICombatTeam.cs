/*
 * The contract for one side in combat: the active character, team health, character switching,
 * buying ability tiles and running combat sequences. Events report team changes, deaths, switches
 * and ability use, and the observables feed combat UI status. Switching goes through the
 * TrySwitchCharacter overloads, which report success as a bool. A lens request can suppress
 * automatic character switches.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;

public interface ICombatTeam
{
    event Action OnCombatTeamChanged;
    event CombatTeam.CharacterDeadDelegate OnCharacterDead;
    event CombatTeam.CharacterSwitchDelegate OnCharacterSwitch;
    event CombatTeam.AbilityUsedDelegate OnCharacterAbilityUse;

    // Combat UI Status Observables
    IObservableValue<CombatCharacterInstance> ObservableCurrentCombatCharacterInstance { get; }
    IObservableValue<int> ObservableCurrentHealth { get; }
    int TotalMaxHealth { get; }

    // Ability mechanics
    CharacterController CurrentCharacterSystem { get; }
    CombatCharacterInstance CurrentCombatCharacter { get; }
    TeamType TeamType { get; }
    float Difficulty { get; }

    // Ability control
    bool TrySwitchCharacter(CombatCharacterInstance characterInstance, CharacterSwitchReason reason);
    bool TrySwitchCharacter(CharacterSwitchReason reason);
    bool SwitchCharacterIfCharacterDead();

    /// <summary>
    /// tileCreationMeta is an out parameter, so every implementation must assign it on both paths.
    /// Callers should rely on it only when the method returns true.
    /// </summary>
    bool TryPurchaseAbilityTile(out MMMTileCreationMeta tileCreationMeta);
    bool IsTeamDead();

    IPromise ActivateCombatSequence(CombatSequenceConfig instance);
    /// <summary>
    /// Returns an IQueueSegment built from the same config as ActivateCombatSequence, rather than a
    /// promise, so callers can queue it themselves.
    /// </summary>
    IQueueSegment GenerateCombatSequenceSegment(CombatSequenceConfig instance);
    CombatAbilityPowerMessenger CurrentAbilityPowerSystem { get; }
        
    Lens RequestPreventAutoCharacterSwitchLens();
        
    IEnumerable<CharacterController> GetAllCharacterControllers();
    IEnumerable<CombatCharacterInstance> GetAllCombatCharacters();

    StatBag StatBag { get; }
    VisualStatusEffectBag VisualStatusEffectBag { get; }
}
