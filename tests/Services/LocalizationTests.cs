using System.Reflection;
using DALRARA.SwitchBlade.LocalizationTools;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

public class LocalizationTests : EngineTest
{
    private static DiContainer InstallLocalization(SystemLanguage? languageOverride, bool gameLanguageMapper)
    {
        DiContainer start = new DiContainer();
        Installer<ZenjectLocalizationMappingInstaller>.Install(start);
        if (gameLanguageMapper)
        {
            start.Rebind<ISystemLanguageMapper>().To<MMMLanguageMapper>().AsSingle();
        }
        if (languageOverride.HasValue)
        {
            start.Bind<ILanguageService>().To<OverriddenSystemLanguageService>().AsSingle().WithArguments(languageOverride.Value);
        }
        else
        {
            start.Bind<ILanguageService>().To<SystemLanguageService>().AsSingle();
        }

        DiContainer bootstrap = start.CreateSubContainer();
        Installer<ZenjectLocalizationResourcesInstaller>.Install(bootstrap);
        bootstrap.Bind<MMMLocalizationHelper>().AsSingle();
        bootstrap.Bind<ILocalizationXMLParser>().To<GeneralLocalizationXMLParser>().AsSingle();
        bootstrap.Bind<ILocalizationAssetLocationMapper>().FromInstance(new LocalizationMapper("Localization"));
        return bootstrap;
    }

    [Fact]
    public void LanguageComesFromTheSystemOrTheOverrideAndStringsFallBackToTheDefaultThenTheKey()
    {
        Application.systemLanguage = SystemLanguage.French;
        LocalizationService french = InstallLocalization(null, false).Resolve<LocalizationService>();
        Assert.Equal("fr", french.Language);
        Assert.Equal("Coins", french.GetLocalizedString("basic_currency_title", "shop"));
        Assert.Equal("Gems open crystals and buy special offers.", french.GetLocalizedString("premium_currency_description", "shop"));
        Assert.Equal("no_such_key", french.GetLocalizedString("no_such_key", "shop"));
        Assert.Equal("basic_currency_title", french.GetLocalizedString("basic_currency_title", "menu"));

        LocalizationService overridden = InstallLocalization(SystemLanguage.English, false).Resolve<LocalizationService>();
        Assert.Equal("en", overridden.Language);
        Assert.Equal("Coins", overridden.GetLocalizedString("basic_currency_title", "shop"));

        DiContainer game = InstallLocalization(SystemLanguage.French, true);
        Assert.Equal("en", game.Resolve<LocalizationService>().Language);
        Assert.Equal("Purchasing...", game.Resolve<MMMLocalizationHelper>().GetLocalizedString("PANEL_SHOP_PURCHASING", "menu"));
        Application.systemLanguage = SystemLanguage.English;
    }

    [Fact]
    public void LocalizedTextsShowTheirStringsWhenStarted()
    {
        DiContainer container = InstallLocalization(null, true);

        GameObject holder = new GameObject("Texts");
        holder.SetActive(false);
        LocalizedText label = holder.AddComponent<LocalizedText>();
        Placeholders.Fill(label);
        Set(label, "category", LocalizedTextCategory.menu);
        Set(label, "localizedID", "panel_code_redeem_submit");
        Set(label, "toUpper", true);
        LocalizedRegexMatchedText paragraph = holder.AddComponent<LocalizedRegexMatchedText>();
        paragraph.Text = holder.AddComponent<TextMeshProUGUI>();
        paragraph.TextSource = new TextAsset("Buy {shop:premium_currency_title} or {shop:basic_currency_title} ({menu:missing_id})");
        paragraph.Pattern = @"\{(?<category>\w+):(?<id>\w+)\}";
        container.Inject(label);
        container.Inject(paragraph);

        holder.SetActive(true);
        Engine.Step();

        Assert.Equal("REDEEM", GetText(label));
        Assert.Equal("Buy Gems or Coins (missing_id)", paragraph.Text.text);
    }

    private static string GetText(LocalizedText label)
    {
        return ((TextMeshProUGUI)label.GetType().GetField("text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(label)).text;
    }
}
