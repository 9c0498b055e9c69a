using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class EnvironmentTests : EngineTest
{
    [Fact]
    public void TheEncounterEnvironmentIsBuiltFromItsDataAndAHigherPriorityOneReplacesItUntilFinished()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var manager = context.Container.Resolve<EnvironmentManager>();
        var environment = manager.CurrentCombatEnvironmentFacade.Current;
        Assert.True(environment.gameObject.activeInHierarchy);
        Assert.Equal("Environment", environment.transform.parent.name);
        Assert.Same(environment.MatchEnvironment, environment.GetComponent<MatchEnvironment>());
        Assert.Same(environment.transform.Find("Left/In"), manager.LeftEnvironmentCharacterLocationData.Current.InBattleLocation);
        var facade = combat.LeftTeamFacade;
        Assert.Same(manager.RequestEnvironmentCharacterLocationData(facade.Direction), facade.EnvironmentCharacterLocationData);

        var encounter = context.Container.Resolve<IEncounterInstance>();
        var lens = manager.AddEnvironment(encounter.EncounterEnvironment, 1f);
        Assert.Same(lens.EnvironmentFacade, manager.CurrentCombatEnvironmentFacade.Current);
        Assert.False(environment.gameObject.activeSelf);
        lens.Finish();
        Assert.Same(environment, manager.CurrentCombatEnvironmentFacade.Current);
        Assert.True(environment.gameObject.activeSelf);
        Engine.Step();
        Assert.True(lens.EnvironmentFacade == null);
    }

    [Fact]
    public void APieceOfTheEnvironmentIsDestroyedEveryFiveHitsUntilNoneAreLeft()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var environment = context.Container.Resolve<EnvironmentManager>().CurrentCombatEnvironmentFacade.Current;
        var pieces = environment.GetComponentsInChildren<DestructableEnvironment>();
        Assert.Equal(2, pieces.Length);
        Engine.Step();
        var left = combat.LeftTeamFacade.CombatTeam.CurrentCharacterSystem;
        var right = combat.RightTeamFacade.CombatTeam.CurrentCharacterSystem;
        System.Func<int> destroyed = () => pieces.Count(p => p.EnviromentDestroyedPromise.IsResolved());

        for (int hit = 1; hit <= 15; hit++)
        {
            (hit % 2 == 0 ? left : right).TakeDamage(DamageType.Red, 1);
            Assert.Equal(System.Math.Min(hit / 5, 2), destroyed());
        }
        Assert.All(pieces, p => Assert.True(p.animator.GetBool("Destroy")));
    }

    [Fact]
    public void TheOverlayCookieShowsOnThePlayersTurnOverItsCharactersPlace()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var cameras = context.Container.Resolve<MatchCameraProvider>(); // the battle camera, as the match scene sets it
        Set(cameras, "battleCamera", Camera.main);
        var cookie = BattleHudPartsTests.Part<CombatOverlayCookie>(BattleHudPartsTests.PlayerSide(context));
        var mask = Field<Image>(cookie, "maskImage");
        Assert.False(mask.enabled);

        var turns = combat.CombatTurnManager;
        turns.RunTurn(combat.LeftTeamFacade);
        Assert.True(mask.enabled);
        turns.RunTurn(combat.RightTeamFacade);
        Assert.False(mask.enabled);

        var uiCamera = context.Container.Resolve<UICamera>().Camera.transform; // the HUD canvas plane in front of the UI camera
        cookie.transform.parent.position = uiCamera.position + uiCamera.forward * 10f;
        var place = combat.LeftTeamFacade.EnvironmentCharacterLocationData.InBattleLocation;
        Engine.Step();
        var before = cookie.transform.localPosition;
        place.position += new Vector3(2f, 0f, 0f);
        Engine.Step();
        Assert.True(cookie.transform.localPosition.x > before.x);
    }
}
