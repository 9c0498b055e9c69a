public class EncounterDialogInformation
{
    public EncounterDialogInformation(string startCombatDialogId, string winCombatDialogId)
    {
        StartCombatDialogId = startCombatDialogId;
        WinCombatDialogId = winCombatDialogId;
    }

    public string StartCombatDialogId { get; private set; }
    public string WinCombatDialogId { get; private set; }
}
