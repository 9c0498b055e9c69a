/*
 * Plays the AI side of a turn: during prepare it fills the current character's attack queue with
 * random matches, and it keeps the mayhem points up to date. Initialized adjusts the team's
 * combo-limit distortion and sets the starting mayhem points from StartsInMayhemMode. PrepareTurn
 * picks a match count and a tile count for each match from the AI's normal or mayhem ranges, adds
 * each match as an attack and ability power, waits between matches and finally tries to buy an
 * ability tile. ExecuteTurn leaves mayhem after a mayhem turn and adds the per-turn points
 * otherwise. EndTurnFinalization swaps in a new character when the current one is dead and sets
 * SkipTurn for the following turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade;
using UnityEngine;

public class AITurnController : BaseTurnController
{
    [SwitchBladeInject]
    private BasicDamageTypes basicDamageTypes;
    [SwitchBladeInject]
    private MayhemSystem mayhemSystem;
    [SwitchBladeInject]
    private DefenceSystem defenceSystem;
    [SwitchBladeInject]
    private ICombatTeam combatTeam;
    [SwitchBladeInject]
    private ICombatAbilityProcessor combatAbilityProcessor;
    [SwitchBladeInject]
    private DiContainer diContainer;

    private LensManager<Lens> lockInPrepareTurnLenses = new LensManager<Lens>();
    private LensManager<Lens> lockInExecuteTurnLenses = new LensManager<Lens>();

    protected override void Initialized()
    {
        base.Initialized();

        var target = combatTeam.StatBag;
        var comboLimitDistortion = target.ComboLimitDistortion;
        // Requests a modifier of 1000 on the team stat bag's combo-limit distortion.
        comboLimitDistortion.RequestModifier(1000);

        // A character flagged to start in mayhem gets 100 points up front, and any other character
        // starts from reset points.
        if (combatTeam.CurrentCombatCharacter.CombatCharacterAI.StartsInMayhemMode)
        {
            mayhemSystem.AddPoints(100);
        }
        else
        {
            mayhemSystem.ResetPoints();
        }
    }

    /// <summary>
    /// Nothing needs setting up, so the promise is already resolved.
    /// </summary>
    public override IPromise BeginTurnInitialization()
    {
        return new Deferred().Resolve();
    }

    public override IPromise EndTurnFinalization()
    {
        var deferedComplete = new Deferred();
        StartCoroutine(FinalizeTurn(deferedComplete));
        return deferedComplete;
    }

    /// <summary>
    /// Clears SkipTurn first. When a dead character has been replaced, the start-of-character
    /// mayhem rule is applied again and SkipTurn is set, so the base class resolves the next
    /// prepare and execute at once. The promise resolves only after the new character reaches its
    /// target position.
    /// </summary>
    private IEnumerator FinalizeTurn(Deferred deferred)
    {
        SkipTurn = false;
        if (combatTeam.SwitchCharacterIfCharacterDead())
        {
            if (combatTeam.CurrentCombatCharacter.CombatCharacterAI.StartsInMayhemMode)
            {
                mayhemSystem.AddPoints(100);
            }
            else
            {
                mayhemSystem.ResetPoints();
            }
            SkipTurn = true;
            while (!combatTeam.CurrentCharacterSystem.IsInTargetPosition.Current) yield return null;
        }
        deferred.Resolve();
    }

    protected override IEnumerator ExecuteTurn()
    {
        yield return null;
        // After a turn spent in mayhem the points reset. Otherwise the character's per-turn points
        // are added.
        if (mayhemSystem.MayhemState.Current == MayhemSystemState.mayhem)
        {
            mayhemSystem.ResetPoints();
        }
        else
        {
            mayhemSystem.AddPoints(combatTeam.CurrentCombatCharacter.CombatCharacterAI.MayhemPointsPerTurn);
        }
    }

    protected override IEnumerator PrepareTurn()
    {
        var characterAI = combatTeam.CurrentCombatCharacter.CombatCharacterAI;
        defenceSystem.ClearBank();

        int matchAmount = 0;
        if (mayhemSystem.MayhemState.Current != MayhemSystemState.mayhem)
        {
            // Random.Range with ints excludes the maximum, so the +1 makes MaxMatch reachable. A
            // range of 2 to 4 yields 2, 3 or 4.
            matchAmount = UnityEngine.Random.Range(characterAI.MinMatch, characterAI.MaxMatch + 1);
        }
        else
        {
            matchAmount = UnityEngine.Random.Range(characterAI.MayhemMinMatch, characterAI.MayhemMaxMatch + 1);
        }

        float waitAmount = 0.4f;
        for (int i = 0; i < matchAmount; ++i)
        {
            //Get Match Amount
            int matchCharge = 0;

            if (mayhemSystem.MayhemState.Current != MayhemSystemState.mayhem)
            {
                // FloorToInt turns the random value into a whole tile count.
                matchCharge = Mathf.FloorToInt(UnityEngine.Random.Range(characterAI.MinTilePerMatch, characterAI.MaxTilePerMatch + 1));
            }
            else
            {
                matchCharge = Mathf.FloorToInt(UnityEngine.Random.Range(characterAI.MayhemMinTilePerMatch, characterAI.MayhemMaxTilePerMatch + 1));
            }
            var chosenDamageType = characterAI.ChoseRandomTile(mayhemSystem.MayhemState.Current == MayhemSystemState.mayhem);

            // PowerUp is applied even when AddAttack drops the attack because the queue is at
            // MaxAttacks.
            combatTeam.CurrentCharacterSystem.AttackRhythmSystem.AddAttack(new Attack(chosenDamageType, matchCharge));
            combatTeam.CurrentAbilityPowerSystem.PowerUp(chosenDamageType, matchCharge);


            //Slight delay per match

            int remainingMatches = matchAmount - (i+1);
            // When more than 5 matches remain, Range(0,50) returns 0 in one case out of 50, which
            // adds a 1.5 s pause.
            if (remainingMatches > 5 && UnityEngine.Random.Range(0,50) == 0)
            {
                yield return new WaitForSeconds(1.5f);
            }
            else
            {
                yield return new WaitForSeconds(waitAmount);
            }

            // The delay shrinks by a factor of 1.25 each match, down to a floor of 0.05 s: 0.4,
            // 0.32, 0.256 and so on, reaching the floor from the eleventh match.
            waitAmount /= 1.25f;
            waitAmount = Mathf.Max(waitAmount, 0.05f);
        }

        MMMTileCreationMeta tileData;
        // On a successful purchase, every IAIAbilitySequenceProvider under the tile's logic spawns
        // combat logic from its own visuals and sequence.
        if (combatTeam.TryPurchaseAbilityTile(out tileData))
        {
            var provider = tileData.TileData.TileLogic.GetComponentsInChildren<IAIAbilitySequenceProvider>();
            foreach (var p in provider)
            {
                var colorTile = (tileData.Owner.SpawnCombatLogic(
                tileData.CombatEquipmentInstance, p.QueueSegmentVisuals, p.AbilitySequenceGO));
            }
        }

        yield return new WaitForSeconds(1.0f);
    }
}
