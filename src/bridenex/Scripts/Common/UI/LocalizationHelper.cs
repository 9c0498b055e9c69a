/*
 * Lower-cases each key with the invariant culture, then looks it up with its category in the
 * injected localization service.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.LocalizationTools;

public class MMMLocalizationHelper {
	
    [SwitchBladeInject]
    private LocalizationService localizationService;

    public string GetLocalizedString(string key, string category)
    {
        key = key.ToLowerInvariant();

        return localizationService.GetLocalizedString(key, category);
    }
}
