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
}
