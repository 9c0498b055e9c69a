using SwitchBlade.Core.Data;

public class PreferenceManager
{
    private const string kPreferencesKey = "preferences";
    private const string kSoundOnKey = "soundOn";
    private const string kMusicOnKey = "musicOn";

    private readonly MMMSaveManager saveManager;

    public PreferenceManager(MMMSaveManager saveManager)
    {
        this.saveManager = saveManager;
        IMutableDataContainer preferences = saveManager.ReadSection(kPreferencesKey);
        SoundOn = preferences.GetBoolValue(kSoundOnKey, true);
        MusicOn = preferences.GetBoolValue(kMusicOnKey, true);
    }

    public bool SoundOn { get; set; }

    public bool MusicOn { get; set; }

    public void SavePreferences()
    {
        var preferences = new MutableDataContainer();
        preferences.SetValue(kSoundOnKey, SoundOn);
        preferences.SetValue(kMusicOnKey, MusicOn);
        saveManager.WriteSection(kPreferencesKey, preferences);
    }
}
