/// <summary>
/// The dialog keys an encounter plays when its combat starts and when it is won.
/// </summary>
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
