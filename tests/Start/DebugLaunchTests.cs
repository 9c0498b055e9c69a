using System;
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.LocalizationTools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

public class DebugLaunchTests : EngineTest
{
    public DebugLaunchTests()
    {
        Program.Setup(DataPath);
    }

    [Fact]
    public void DebugLaunchMenuStartsTheGameWithTheChosenOverrides()
    {
        SceneManager.LoadScene("SceneDebugLaunch");
        Engine.Run(2);
        Pick(Object.FindObjectOfType<DebugSelectLanguage>().Dropdown, "French");
        Pick(Object.FindObjectOfType<DebugConfigureDDNAUser>().Dropdown, "CreateNewId");
        Object.FindObjectOfType<TimePicker>().Input.text = "2017-07-01 12:00";
        DebugLaunchMenu menu = Object.FindObjectOfType<DebugLaunchMenu>();
        Press(menu.transform.Find("Launch"));
        Engine.Run(3);

        DebugLaunchConfig config = menu.LaunchPromise.Result;
        Assert.Equal(SystemLanguage.French, config.LanguageOverride);
        Assert.Null(config.JsonBundleModeOverride);
        Assert.Equal("SceneStart", SceneManager.GetActiveScene().name);
        DiContainer start = Object.FindObjectOfType<SceneContext>().Container;
        Assert.IsType<OverriddenSystemLanguageService>(start.Resolve<ILanguageService>());
        Assert.True(start.Resolve<DeltaDNAServiceConfig>().ResetUserId);
        Assert.Equal(new DateTime(2017, 7, 1), start.Resolve<ITimeOverride>().DateTimeOverride.Value.Date);
    }

    [Fact]
    public void StartingFromTheBeginningInTheDebugMenusDropsTheExistingSaveAndSetsTheLogLevels()
    {
        ProgramBoot.ToMenu(DataPath).Resolve<Inventory>().DepositCurrency(null, CurrencyType.BasicCurrency, 100);
        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        SceneManager.LoadScene("SceneDebugLaunch");
        Engine.Run(2);
        Pick(Object.FindObjectOfType<DebugConfigureSaveProfile>().Dropdown, "StartFromBeginning");
        Press(Object.FindObjectOfType<DebugLaunchMenu>().transform.Find("More"));
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<DebugConfigurationMenu>() != null, 900));
        Pick(Object.FindObjectOfType<DebugConfigureLoggingLevel>().Dropdown, "Exception");
        Pick(Object.FindObjectOfType<DebugConfigureSnitchLevel>().Dropdown, "TightLips");
        Press(Object.FindObjectOfType<DebugConfigurationMenu>().transform.Find("Launch"));

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        Assert.Equal(LogType.Exception, Snitch.LogType);
        Assert.Equal(SnitchLevel.TightLips, Snitch.SnitchLevel);
        Snitch.LogType = LogType.Log;
        Snitch.SnitchLevel = SnitchLevel.LooseLips;
        Assert.Equal(500, ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>().GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal("open_starter_crystal", Object.FindObjectOfType<TutorialTracker>().ActivePhase.Current.PhaseName);
    }

    private static void Pick(TMPro.TMP_Dropdown dropdown, string option)
    {
        Press(dropdown);
        Press(dropdown.transform.Find("Dropdown List/Item " + dropdown.options.FindIndex(o => o.text == option) + ": " + option));
    }
}
