using System.IO;
using DALRARA.SwitchBlade.MarketplaceVersioning;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class OptionsTests : MenuTest
{
    private static NavigableOptionsPanel Options(out DiContainer container, out Inventory inventory)
    {
        container = Menu(out inventory);
        return MenuBoot.Open<NavigableOptionsPanel>(container, "Options");
    }

    private static void Choose(NavigableOptionsPanel options, string button)
    {
        Press(options.MainPanel.Find(button).GetComponent<Button>());
    }

    [Fact]
    public void VersionTextAndCreditsScrollByThemselvesAndPauseWhenTouched()
    {
        var options = Options(out DiContainer container, out Inventory inventory);
        Assert.Equal(container.Resolve<IRuntimeBuildVersion>().BuildVersionString + " (3854)", options.VersionText.text);

        Choose(options, "Credits");
        var credits = Object.FindObjectOfType<CreditsPanel>();
        ScrollRect scroll = credits.GetComponentInChildren<ScrollRect>();
        Assert.Equal(1f, scroll.verticalNormalizedPosition);
        Engine.RunFor(credits.timeBeforeResumeScroll + 0.5f);
        float scrolled = scroll.verticalNormalizedPosition;
        Assert.StartsWith("RenroRia", credits.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.True(scrolled < 1f);

        Press(scroll);
        Engine.RunFor(1f);
        Assert.Equal(scrolled, scroll.verticalNormalizedPosition);
        Engine.RunFor(credits.timeBeforeResumeScroll);
        Assert.True(scroll.verticalNormalizedPosition < scrolled);
    }

    [Fact]
    public void ResetSaveClearsTheSaveFolderAndInventoryKeepsThePlayerPrefsAndReloadsTheMenu()
    {
        var options = Options(out DiContainer container, out Inventory inventory);
        string menuScene = container.Resolve<RenroRiaSceneDatabase>().Menu.Scene.RuntimePath;
        SceneRegistry.Register(menuScene, (scene) => new GameObject("Reloaded").AddComponent<SceneContext>());
        int start = container.Resolve<StartingProfileScriptable>().BasicCurrency;
        inventory.DepositCurrency(null, CurrencyType.BasicCurrency, 500);
        inventory.WriteToSaveFile();
        Assert.NotEmpty(Directory.GetFiles(ES2.DefaultFolder));
        string user = DeltaDNA.DDNA.Instance.UserID;
        Assert.NotNull(user);

        Choose(options, "ResetSave");
        Assert.Equal(start, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(start, PlayerDataBoot.Start().Resolve<Inventory>().GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(Engine.RunUntil(() => GameObject.Find("Reloaded") != null, 600));
        Engine.Reset(DataPath);
        Assert.Equal(user, DeltaDNA.DDNA.Instance.UserID);
    }
}
