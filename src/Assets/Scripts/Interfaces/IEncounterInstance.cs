/*
 * A running encounter with its source, both teams, environment, dialog, scripting and rewards, and
 * a CompletionPromise. Resolve and Reject settle the encounter; only Resolve supplies an
 * EncounterResult.
 */
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public interface IEncounterInstance
{
    IPromise<EncounterResult> CompletionPromise { get; }
    
    IEncounterSource EncounterSource { get; }

    EncounterTeam LeftTeam { get; }
    EncounterTeam RightTeam { get; }
    bool HasBeatenBefore { get; }
    IEncounterEnvironment EncounterEnvironment { get; }

    EncounterDialogInformation DialogInformation { get; }
    IEncounterScripting EncounterScripting { get; }
    IFixedRewards FixedRewards { get; }
    ILotteryRewards LotteryRewards { get; }

    void Reject();
    void Resolve(EncounterResult result);   
}
