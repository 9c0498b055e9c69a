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
        Object.FindObjectOfType<DebugSelectLanguage>().Dropdown.value = 1 + Array.IndexOf(Enum.GetValues(typeof(SystemLanguage)), SystemLanguage.French);
        Object.FindObjectOfType<DebugConfigureDDNAUser>().Dropdown.value = (int)DDNAUserMode.CreateNewId;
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
    public void StartingFromTheBeginningInTheDebugLaunchMenuDropsTheExistingSave()
    {
        ProgramBoot.ToMenu(DataPath).Resolve<Inventory>().DepositCurrency(null, CurrencyType.BasicCurrency, 100);
        Engine.Reset(DataPath);
        Program.Setup(DataPath);
        SceneManager.LoadScene("SceneDebugLaunch");
        Engine.Run(2);
        Object.FindObjectOfType<DebugConfigureSaveProfile>().Dropdown.value = (int)DebugSaveProfileOption.StartFromBeginning;
        Press(Object.FindObjectOfType<DebugLaunchMenu>().transform.Find("Launch"));

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "SceneMenu", 900));
        Assert.Equal(500, ProgramBoot.Scene("SceneBootstrap").Resolve<Inventory>().GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal("open_starter_crystal", Object.FindObjectOfType<TutorialTracker>().ActivePhase.Current.PhaseName);
    }
}
