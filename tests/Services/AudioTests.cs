using System.Linq;
using DALRARA.SwitchBlade.SaveLoad;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class AudioTests : EngineTest
{
    [Fact]
    public void ClipsPlayOnceLoopsPlayUntilTheirLensFinishesAndMuteLensesSilenceTheirGroup()
    {
        DiContainer container = new DiContainer();
        container.Bind<AudioPlayer>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        AudioPlayer player = container.Resolve<AudioPlayer>();

        player.PlayClip(new AudioClip { length = 0.5f }, AudioMixerGroup.Menu);
        AudioSource menu = player.GetComponents<AudioSource>().Single();
        Assert.True(menu.isPlaying);
        Engine.RunFor(0.6f);
        Assert.False(menu.isPlaying);

        GameObject holder = new GameObject("Fuse");
        holder.SetActive(false);
        LoopingAudioConfig config = holder.AddComponent<LoopingAudioConfig>();
        config.audioClip = new AudioClip { length = 0.5f };
        config.audioMixerGroup = AudioMixerGroup.Gameplay;
        container.Inject(config);
        holder.SetActive(true);
        AudioSource loop = player.GetComponents<AudioSource>().Single(s => s.loop);
        Engine.RunFor(2f);
        Assert.True(loop.isPlaying);

        Lens mute = player.RequestGameplayMuteLens();
        Assert.Equal(0f, loop.volume);
        Assert.Equal(1f, menu.volume);
        mute.Finish();
        Assert.Equal(1f, loop.volume);

        holder.SetActive(false);
        Assert.False(loop.isPlaying);
        Engine.Step();
        Assert.DoesNotContain(player.GetComponents<AudioSource>(), s => s.loop);
    }

    [Fact]
    public void MusicReplacesTheLastTrackAndItsMuteLensOutlivesOthers()
    {
        DiContainer container = new DiContainer();
        container.Bind<AudioPlayer>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        AudioPlayer player = container.Resolve<AudioPlayer>();

        player.PlayMusic(new AudioClip { length = 1f }, true);
        AudioClip victory = new AudioClip { length = 1f };
        player.PlayMusic(victory, false);
        AudioSource music = player.GetComponents<AudioSource>().Single();
        Assert.Same(victory, music.clip);
        Lens first = player.RequestBackgroudMusicMuteLens();
        Lens second = player.RequestBackgroudMusicMuteLens();
        first.Finish();
        Assert.Equal(0f, music.volume);
        second.Finish();
        Assert.Equal(1f, music.volume);
        Engine.RunFor(1.1f);
        Assert.False(music.isPlaying);
    }

    private static AudioManager StartAudioManager()
    {
        AudioManager manager = PlayerDataBoot.Start().Resolve<AudioManager>();
        Engine.Step();
        return manager;
    }

    private static float Volume(string parameter)
    {
        float value;
        Assert.True(((AudioMixer)Resources.Load("Audio/MainMixer")).GetFloat(parameter, out value));
        return value;
    }

    [Fact]
    public void MusicAndSoundMutedInTheOptionsAreSilentAndStayMutedAfterARestart()
    {
        NavigableOptionsPanel options = MenuBoot.Open<NavigableOptionsPanel>(MenuBoot.Menu(MenuBoot.Bootstrap()).Container, "Options");
        Press(options.MainPanel.Find("Music").GetComponent<Button>());
        Press(options.MainPanel.Find("Sound").GetComponent<Button>());

        Engine.Reset(DataPath);
        DiContainer bootstrap = BattleScene.Bootstrap();
        BattleScene.QuickPlay(bootstrap);
        Engine.Run(3);
        AudioPlayer player = bootstrap.Resolve<AudioPlayer>();
        AudioSource music = player.GetComponents<AudioSource>().Single();
        Assert.True(music.isPlaying && music.volume == 1f);
        Assert.Equal(0f, music.audibleVolume);
        player.PlayClip(new AudioClip { length = 1f }, AudioMixerGroup.Gameplay);
        AudioSource sound = player.GetComponents<AudioSource>().Single(s => s != music);
        Assert.True(sound.isPlaying && sound.volume == 1f);
        Assert.Equal(0f, sound.audibleVolume);
    }

    [Fact]
    public void MuteLensesSilenceEverythingUntilFinished()
    {
        AudioManager manager = StartAudioManager();
        Lens mute = manager.CreateMuteLens();
        Assert.Equal(-80f, Volume("MusicVol"));
        Assert.Equal(-80f, Volume("SoundEffectVol"));
        mute.Finish();
        Assert.Equal(0f, Volume("MusicVol"));
        Assert.Equal(0f, Volume("SoundEffectVol"));
    }

    [Fact]
    public void TheHighestPrioritySnapshotLensWinsAndNormalReturnsWhenNoneIsLeft()
    {
        AudioManager manager = StartAudioManager();
        AudioMixer mixer = (AudioMixer)Resources.Load("Audio/MainMixer");

        SnapshotLens combat = manager.CreateSnapshotLens(1, mixer.FindSnapshot("Combat"));
        SnapshotLens paused = manager.CreateSnapshotLens(5, mixer.FindSnapshot("Paused"));
        SnapshotLens dialog = manager.CreateSnapshotLens(3, mixer.FindSnapshot("Dialog"));
        Assert.Equal("Paused", mixer.activeSnapshot.name);
        paused.Finish();
        Assert.Equal("Dialog", mixer.activeSnapshot.name);
        dialog.Finish();
        combat.Finish();
        Assert.Equal("Normal", mixer.activeSnapshot.name);
    }
}
