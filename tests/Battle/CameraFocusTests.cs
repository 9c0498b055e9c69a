using DALRARA.SwitchBlade.CameraTools;
using UnityEngine;
using Xunit;
using Zenject;

public class CameraFocusTests : EngineTest
{
    static void AssertAt(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 1);
        Assert.Equal(expected.y, actual.y, 1);
    }

    [Fact]
    public void ViewportFitsTheBattleAreaAboveTheTilesAndTheCameraFramesTakeItsAspect()
    {
        SceneContext context;
        BattleScene.QuickPlayBattle(out context);
        var camera = context.Container.Resolve<MatchCameraProvider>().CombatCamera;
        var viewport = context.Container.Resolve<CombatViewportAdjuster>();
        var tiles = (RectTransform)context.Container.Resolve<TileBackingUI>().transform.Find("TileArea");
        tiles.sizeDelta = new Vector2(100f, 40f);
        tiles.localPosition = new Vector3(0f, -30f, 0f);
        Engine.Step();
        Engine.Step();
        Assert.Equal(new Rect(0f, 0.4f, 1f, 0.6f), camera.rect);
        Assert.Equal(new Vector2(Screen.width, Mathf.Round(Screen.height * 0.6f)), viewport.CombatCameraSize.Current);
        var frame = context.Container.Resolve<EnvironmentManager>().CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.DynamicMatchCameraRectTransform;
        Assert.Equal(camera.aspect, frame.rect.width / frame.rect.height, 3);
    }

    [Fact]
    public void FocusFramesTheTeamsWeaponHidesTheHudAndTheLatestFocusWinsUntilFinished()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var camera = context.Container.Resolve<MatchCameraProvider>().CombatCamera;
        var focus = context.Container.Resolve<CombatCameraFocusSystem>();
        var hud = context.Container.Resolve<BattleHUD>();
        var area = context.Container.Resolve<EnvironmentManager>().CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController;
        Vector3 combatFrame = area.DynamicMatchCameraRectTransform.position;
        Vector3 left = area.LeftTeamFocusRectTransform.position;
        Vector3 right = area.RightTeamFocusRectTransform.position;
        Engine.RunFor(2f);
        AssertAt(combatFrame, camera.transform.position);
        var hidden = hud.GetComponent<Animator>();
        Assert.False(hidden.GetBool("Hide"));

        var leftWeapon = focus.TryFocus(combat.LeftTeamFacade.CombatTeam, true);
        Engine.RunFor(3f);
        AssertAt(left + new Vector3(10f, 10f, 0f), camera.transform.position);
        var rightWeapon = focus.TryFocus(combat.RightTeamFacade.CombatTeam, true);
        Engine.RunFor(3f);
        AssertAt(right + new Vector3(10f, -10f, 0f), camera.transform.position);
        Assert.True(hidden.GetBool("Hide"));

        rightWeapon.Finish();
        Engine.RunFor(3f);
        AssertAt(left + new Vector3(10f, 10f, 0f), camera.transform.position);
        leftWeapon.Finish();
        Engine.RunFor(3f);
        AssertAt(combatFrame, camera.transform.position);
        Assert.False(hidden.GetBool("Hide"));
    }

    [Fact]
    public void AFocusSegmentFocusesItsOwnTeamsCharacterAndHidesTheHudUntilStopped()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var hud = context.Container.Resolve<BattleHUD>().GetComponent<Animator>();
        foreach (var facade in new[] { combat.LeftTeamFacade, combat.RightTeamFacade })
        {
            var character = facade.CombatTeam.CurrentCharacterSystem;
            var place = facade.EnvironmentCharacterLocationData.InBattleLocation;
            place.position += new Vector3(0f, 3f, 0f);
            var segment = new CharacterCameraFocusSegment(character, new QueueSegmentInfo(false, false, false, 0));
            segment.StartSegment();
            Engine.RunFor(1f);
            Assert.True(hud.GetBool("Hide"));
            AssertAt(place.position, character.characterSpineAnimation.transform.position);
            segment.StopSegment();
            Assert.False(hud.GetBool("Hide"));
        }
    }

    [Fact]
    public void AnOffsetSegmentMovesTheCameraByItsOffsetThroughTheManagersChaseCameraThenLetsGo()
    {
        SceneContext context;
        BattleScene.QuickPlayBattle(out context);
        var camera = context.Container.Resolve<MatchCameraProvider>().CombatCamera;
        var offsets = context.Container.Resolve<CameraOffsetManager>();
        Engine.RunFor(2f);
        Vector3 rest = camera.transform.position;

        var held = offsets.RequestOffset(new Vector3(0f, 2f, 0f), 1f);
        Engine.RunFor(2f);
        AssertAt(rest + new Vector3(0f, 2f, 0f), camera.transform.position);
        var segment = new CameraAnimateOffsetSegment(offsets, new QueueSegmentInfo(false, false, false, 0),
            new CameraOffsetSegmentInfo { startingOffset = new Vector3(4f, 0f, 0f), endingOffset = new Vector3(4f, 0f, 0f), timeToOffset = 2f },
            context.Container.Resolve<EnvironmentManager>());
        segment.StartSegment();
        Engine.RunFor(1.5f);
        AssertAt(rest + new Vector3(4f, 0f, 0f), camera.transform.position);
        Engine.RunFor(2f);
        Assert.True(segment.SegmentFinished.IsResolved());
        AssertAt(rest + new Vector3(0f, 2f, 0f), camera.transform.position);
        held.Finish();
        Engine.RunFor(2f);
        AssertAt(rest, camera.transform.position);
    }
}
