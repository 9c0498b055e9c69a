using System.Linq;
using Spine.Unity.Modules;
using UnityEngine;
using Xunit;
using Zenject;

public class CharacterPresentationTests : EngineTest
{
    DiContainer bootstrap;
    SceneContext context;
    CombatSystem combat;

    CharacterController Player { get { return combat.LeftTeamFacade.CombatTeam.CurrentCharacterSystem; } }
    CharacterController Enemy { get { return combat.RightTeamFacade.CombatTeam.CurrentCharacterSystem; } }

    void Battle()
    {
        bootstrap = BattleScene.Bootstrap();
        context = BattleScene.QuickPlay(bootstrap);
        combat = context.Container.Resolve<CombatSystem>();
        Engine.Step();
    }

    static string Track(CharacterController character)
    {
        return character.characterSpineAnimation.CharacterSkeletonAnimation.state.GetCurrent(0).Animation.Name;
    }

    int OneShotsPlaying()
    {
        return bootstrap.Resolve<AudioPlayer>().GetComponents<AudioSource>().Count(s => s.clip == null && s.isPlaying);
    }

    AudioSource Music()
    {
        return bootstrap.Resolve<AudioPlayer>().GetComponents<AudioSource>().Single(s => s.clip != null);
    }

    [Fact]
    public void TheHighestAnimationLensPlaysAndDamagePlaysHitThenIdleWhileDeathHoldsUntilHealed()
    {
        Battle();
        Assert.Equal("Idle", Track(Enemy));
        SpineAnimationLens attack = Enemy.characterSpineAnimation.AddAnimation("AttackIn1", 1);
        Player.DealDamage(DamageType.Red, 10);
        Assert.Equal("AttackIn1", Track(Enemy));
        attack.Finish();
        Assert.Matches("^Hit[1-3]$", Track(Enemy));
        Engine.RunFor(1.1f);
        Assert.Equal("Idle", Track(Enemy));

        Player.DealDamage(DamageType.Red, Enemy.CombatCharacterInstance.MaxHealth * 10);
        Assert.Equal(0, Enemy.CombatCharacterInstance.CurrentHealth.Current);
        Engine.RunFor(2f);
        Assert.Matches("^Hit[1-3]$", Track(Enemy));
        Enemy.Heal(5);
        Assert.Equal("Idle", Track(Enemy));
    }

    [Fact]
    public void TheFirstColourLensTintsTheSkeletonUntilFinished()
    {
        Battle();
        CharacterSpineAnimation spine = Player.characterSpineAnimation;
        Material material = spine.GetComponent<MeshRenderer>().material;
        SpineColourLens red = spine.RequestSpineColorLens(Color.red, 0);
        Assert.Equal(Color.red, material.GetColor("_Color"));
        SpineColourLens blue = spine.RequestSpineColorLens(Color.blue, -1);
        Engine.Step();
        Assert.Equal(Color.blue, material.GetColor("_Color"));
        blue.Finish();
        Assert.Equal(Color.red, material.GetColor("_Color"));
        red.Finish();
        Engine.Step();
        Assert.NotEqual(Color.red, material.GetColor("_Color"));
    }

    [Fact]
    public void TheCharactersGhostsFollowItsHighestGhostLens()
    {
        Battle();
        SkeletonGhost ghost = Player.characterSpineAnimation.GetComponent<SkeletonGhost>();
        SpineGhostController controller = Player.GetComponent<GameObjectContext>().Container.Resolve<SpineGhostController>();
        Assert.False(ghost.ghostingEnabled);

        GhostControllerLens on = controller.RequestGhostingLens(true, 1);
        Assert.True(ghost.ghostingEnabled);
        GhostControllerLens off = controller.RequestGhostingLens(false, 2);
        Assert.False(ghost.ghostingEnabled);
        off.Priority = 0;
        Engine.Step();
        Assert.True(ghost.ghostingEnabled);
        on.Finish();
        Assert.False(ghost.ghostingEnabled);
    }

    [Fact]
    public void MatchSoundsPlayTheEnvironmentMusicACharacterLossAndTheBattleEnd()
    {
        Battle();
        Engine.Run(3);
        Assert.Equal("Megacity", Music().clip.name);
        Assert.True(Music().loop && Music().isPlaying);
        Assert.Equal(0, OneShotsPlaying());

        Player.DealDamage(DamageType.Red, Enemy.CombatCharacterInstance.MaxHealth * 10);
        combat.RightTeamFacade.CombatTeam.SwitchCharacterIfCharacterDead();
        Assert.Equal(1, OneShotsPlaying());
        Engine.RunFor(1.1f);
        Assert.Equal(0, OneShotsPlaying());

        context.Container.Resolve<CombatDirector>().FinishCombat(EncounterOutcome.win);
        Assert.Equal("victoryMusic", Music().clip.name);
        Assert.False(Music().loop);
        Assert.Equal(1, OneShotsPlaying());
    }

    [Fact]
    public void TeamSoundsPlayOnEnteringAndLeavingMayhem()
    {
        Battle();
        IMayhemSystemInformation mayhem = combat.LeftTeamFacade.MayhemSystemInformation;
        Assert.Equal(0, OneShotsPlaying());
        mayhem.AddPoints(mayhem.MaxMayhemPoints);
        Assert.Equal(1, OneShotsPlaying());
        Engine.RunFor(1.1f);
        Assert.Equal(0, OneShotsPlaying());
        mayhem.AddPoints(-mayhem.MaxMayhemPoints);
        Assert.Equal(1, OneShotsPlaying());
    }

    [Fact]
    public void ZippanConfigShowsItsTurnedPanelAndFadesItInAndOutAsQueueSegments()
    {
        Battle();
        GameObject holder = new GameObject("Zippan");
        holder.SetActive(false);
        ZippanConfig config = holder.AddComponent<ZippanConfig>();
        Set(config, "angle", 30f);
        context.Container.Inject(config);
        holder.SetActive(true);
        ZippanPanel panel = Object.FindObjectOfType<ZippanPanel>();
        Assert.Equal(30f, panel.transform.Find("Rotate").localEulerAngles.z, 3);
        object combatCamera = Field<object>(Object.FindObjectOfType<MMMMatchInstaller>(), "CombatCamera");
        Assert.Same(Assert.IsType<Camera>(combatCamera), panel.GetComponent<Canvas>().worldCamera);
        Assert.True(panel.CompletelFadedOut);

        IQueueSegment fadeIn = config.RequestAnimateZippanSegment(new QueueSegmentInfo(false, true, false, 0), true);
        fadeIn.StartSegment();
        Engine.RunFor(0.3f);
        Assert.False(panel.CompletelFadedIn || panel.CompletelFadedOut);
        Engine.RunFor(0.3f);
        Assert.True(panel.CompletelFadedIn && ((IQueueSegmentLifetime)fadeIn).SegmentFinished.IsResolved());

        IQueueSegment fadeOut = config.RequestAnimateZippanSegment(new QueueSegmentInfo(false, true, false, 0), false);
        fadeOut.StartSegment();
        Engine.RunFor(0.6f);
        Assert.True(panel.CompletelFadedOut && ((IQueueSegmentLifetime)fadeOut).SegmentFinished.IsResolved());
        holder.SetActive(false);
        Engine.Step();
        Assert.True(panel == null);
    }
}
