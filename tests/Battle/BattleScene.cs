using DALRARA.SwitchBlade.Dialog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

// SceneMatchGame as the program loads it from the menu: the encounter set pending, then the game's scene loader, as QuickplayPanelButton does.
// The encounter's start dialog (a tutorial alert when it has none) holds the CombatDirector before combat, so a test drives CombatSystem itself.
public static class BattleScene
{
    private const string HoldingDialog = "tutorial_alert_01";

    public static DiContainer Bootstrap()
    {
        return MenuBoot.Bootstrap();
    }

    public static SceneContext QuickPlay(DiContainer bootstrap)
    {
        return Build(bootstrap, bootstrap.Resolve<EncounterFactoryQuickPlay>().Create(new QuickPlayEncounterConfig { Difficulty = 1f, MaxOpponents = 1 }));
    }

    public static CombatSystem QuickPlayBattle(out SceneContext context)
    {
        context = QuickPlay(Bootstrap());
        CombatSystem combat = context.Container.Resolve<CombatSystem>();
        Engine.Step();
        return combat;
    }

    public static SceneContext Build(DiContainer bootstrap, IEncounterInstance encounter)
    {
        MenuBoot.Menu(bootstrap);
        MutableEncounterInstance mutable = encounter as MutableEncounterInstance;
        if (mutable != null && string.IsNullOrEmpty(mutable.DialogInformation.StartCombatDialogId))
        {
            mutable.DialogInformation = new EncounterDialogInformation(HoldingDialog, mutable.DialogInformation.WinCombatDialogId);
        }
        bootstrap.Resolve<PendingEncounterManager>().SetPendingEncounter(encounter);
        bootstrap.Resolve<AsyncLoadManager>().TryLoadSceneAsync(bootstrap.Resolve<RenroRiaSceneDatabase>().Battle.Scene.RuntimePath);
        Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMatchGame", 900);
        Engine.RunUntil(() =>
        {
            DialogQueue dialog = Object.FindObjectOfType<DialogQueue>();
            return dialog != null && dialog.LatestDisplayedPayload != null;
        }, 900);
        return System.Array.Find(Object.FindObjectsOfType<SceneContext>(), c => c.gameObject.scene.name == "SceneMatchGame");
    }
}

// Combat config and responder tests: the quick-play battle with the player's and the enemy's current characters.
public abstract class CombatTest : EngineTest
{
    protected SceneContext context;
    protected CombatSystem combat;

    protected CharacterController Owner { get { return combat.LeftTeamFacade.CombatTeam.CurrentCharacterSystem; } }
    protected CombatCharacterInstance Enemy { get { return combat.RightTeamFacade.CombatTeam.CurrentCombatCharacter; } }

    protected void Battle()
    {
        combat = BattleScene.QuickPlayBattle(out context);
    }
}
