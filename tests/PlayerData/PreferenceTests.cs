using Xunit;

public class PreferenceTests : EngineTest
{
    [Fact]
    public void MusicAndSoundPreferencesSurviveARestart()
    {
        var preferences = PlayerDataBoot.Start().Resolve<PreferenceManager>();
        Assert.True(preferences.MusicOn);
        Assert.True(preferences.SoundOn);

        preferences.MusicOn = false;
        preferences.SavePreferences();

        var restarted = PlayerDataBoot.Start().Resolve<PreferenceManager>();
        Assert.False(restarted.MusicOn);
        Assert.True(restarted.SoundOn);
    }
}
