using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        var bootstrap = MenuBoot.Bootstrap();
        inventory = bootstrap.Resolve<Inventory>();
        var panels = bootstrap.Resolve<List<NavigablePanelScriptable>>();
        container = MenuBoot.Menu(bootstrap).Container;
        var controller = container.Resolve<PanelNavigationController>();
        var options = (NavigableOptionsPanel)controller.GetPanel(panels.Single((p) => p.name == "Options"));
        options.Initialize();
        return options;
    }

    [Fact]
    public void VersionTextAndCreditsScrollByThemselvesAndPauseWhileDragged()
    {
        var options = Options(out DiContainer container, out Inventory inventory);
        Assert.Equal(container.Resolve<IRuntimeBuildVersion>().BuildVersionString + " (3854)", options.VersionText.text);

        options.OpenCredits();
        var credits = Object.FindObjectOfType<CreditsPanel>();
        ScrollRect scroll = credits.GetComponentInChildren<ScrollRect>();
        Assert.Equal(1f, scroll.verticalNormalizedPosition);
        Engine.RunFor(credits.timeBeforeResumeScroll + 0.5f);
        float scrolled = scroll.verticalNormalizedPosition;
        Assert.True(scrolled < 1f);

        credits.OnDragBegin();
        Engine.RunFor(1f);
        Assert.Equal(scrolled, scroll.verticalNormalizedPosition);
        credits.OnDragEnd();
        Engine.RunFor(1f);
        Assert.Equal(scrolled, scroll.verticalNormalizedPosition);
        Engine.RunFor(credits.timeBeforeResumeScroll);
        Assert.True(scroll.verticalNormalizedPosition < scrolled);
    }

    [Fact]
    public void ResetSaveClearsTheSaveFolderAndInventoryAndReloadsTheMenu()
    {
        var options = Options(out DiContainer container, out Inventory inventory);
        string menuScene = container.Resolve<RenroRiaSceneDatabase>().Menu.Scene.RuntimePath;
        SceneRegistry.Register(menuScene, (scene) => new GameObject("Reloaded").AddComponent<SceneContext>());
        int start = container.Resolve<StartingProfileScriptable>().BasicCurrency;
        inventory.DepositCurrency(null, CurrencyType.BasicCurrency, 500);
        inventory.WriteToSaveFile();
        Assert.NotEmpty(Directory.GetFiles(ES2.DefaultFolder));

        options.ResetSave();
        Assert.Equal(start, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(start, PlayerDataBoot.Start().Resolve<Inventory>().GetCurrency(CurrencyType.BasicCurrency));
        Assert.True(Engine.RunUntil(() => GameObject.Find("Reloaded") != null, 600));
    }
}
