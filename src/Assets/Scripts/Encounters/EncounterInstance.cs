using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;

public class EncounterResult
{
    public EncounterResult(EncounterOutcome outcome)
    {
        Outcome = outcome;
    }

    public EncounterOutcome Outcome { get; private set; }
}

public class EncounterTeam
{
    public EncounterTeam(float difficulty, List<CombatCharacterInstanceRecipe> characters)
    {
        Difficulty = difficulty;
        Characters = characters;
    }

    public float Difficulty { get; private set; }
    public IList<CombatCharacterInstanceRecipe> Characters { get; private set; }
}

public class MutableEncounterInstance : IEncounterInstance
{
    private readonly Deferred<EncounterResult> completion = new Deferred<EncounterResult>();

    public IPromise<EncounterResult> CompletionPromise => completion;
    public IEncounterSource EncounterSource { get; set; }
    public EncounterTeam LeftTeam { get; set; }
    public EncounterTeam RightTeam { get; set; }
    public bool HasBeatenBefore { get; set; }
    public IEncounterEnvironment EncounterEnvironment { get; set; }
    public EncounterDialogInformation DialogInformation { get; set; } = new EncounterDialogInformation(string.Empty, string.Empty);
    public IEncounterScripting EncounterScripting { get; set; }
    public IFixedRewards FixedRewards { get; set; }
    public ILotteryRewards LotteryRewards { get; set; }

    public void Reject()
    {
        if (completion.IsPending())
        {
            completion.Reject(new Exception("Encounter rejected"));
        }
    }

    public void Resolve(EncounterResult result)
    {
        if (completion.IsPending())
        {
            completion.Resolve(result);
        }
    }
}

public class PendingEncounterManager
{
    public IEncounterInstance PendingEncounter { get; private set; }

    public void SetPendingEncounter(IEncounterInstance encounter)
    {
        PendingEncounter = encounter;
    }
}
