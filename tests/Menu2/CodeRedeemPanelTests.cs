using System.Collections.Generic;
using System.Linq;
using Amazon.APIGateway;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

public class CodeRedeemPanelTests : MenuTest
{
    private readonly List<string> errors = new List<string>();

    private CodeRedeemPanel Open(out Inventory inventory)
    {
        LocalApiGateway.Reset();
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        var options = MenuBoot.Open<NavigableOptionsPanel>(Menu(out inventory), "Options");
        Press(options.MainPanel.Find("CodeRedeem").GetComponent<UnityEngine.UI.Button>());
        var panel = Object.FindObjectOfType<CodeRedeemPanel>();
        Engine.Run(30);
        var input = panel.GetComponentInChildren<TMP_InputField>();
        Press(input);
        Assert.True(input.GetComponent<Animator>().GetBool("Selected"));
        return panel;
    }

    private static bool Submit(CodeRedeemPanel panel, ConfirmableCurrencyPurchaseButton button, TMP_InputField input, string code)
    {
        input.text = code;
        Confirm(button);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<RewardPanel>() != null || button.FailureComp.fillAmount >= 1f, 60));
        bool shown = button.FailureComp.fillAmount < 1f;
        Assert.True(Engine.RunUntil(() => !panel.PanelAnimator.GetBool("Sequence"), 900));
        Engine.RunFor(1.5f);
        return shown;
    }

    private static IEnumerable<string> Messages()
    {
        return Object.FindObjectsOfType<MessageModal>().Select((m) => m.GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void TheServersCodesAreUpperCasedGrantedAndShown()
    {
        var panel = Open(out Inventory inventory);
        var input = panel.GetComponentInChildren<TMP_InputField>();
        var button = panel.GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
        CodeRedeemServer.Add("LUCKYHERO", "character-2", "SingleUse", 1);
        CodeRedeemServer.Add("ANYCRYSTAL", "crystal", "SingleUse", 1);
        int characters = inventory.GetNumOwnedCharacters();
        int crystals = inventory.GetAllCrystals().Count;

        Assert.True(Submit(panel, button, input, "herostar3"));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        Assert.Equal(characters + 1, inventory.GetNumOwnedCharacters());
        Assert.Contains(inventory.GetAllCharacters(), (c) => c.Representation.CharacterBase.BaseID == "hero_red" && c.Progress.StarTier.Current == 3);
        Assert.Equal(string.Empty, input.text);

        Assert.True(Submit(panel, button, input, "LuckyHero"));
        Assert.True(Submit(panel, button, input, "welcome2017"));
        Assert.True(Submit(panel, button, input, "anycrystal"));
        Assert.True(errors.Count == 0, string.Join("\n", errors));
        Assert.Equal(characters + 2, inventory.GetNumOwnedCharacters());
        Assert.Equal(crystals + 2, inventory.GetAllCrystals().Count);
        Assert.Empty(Object.FindObjectsOfType<MessageModal>());
    }

    [Fact]
    public void IllegalUnknownUsedAndUnreachableCodesEndInAMessage()
    {
        var panel = Open(out Inventory inventory);
        var input = panel.GetComponentInChildren<TMP_InputField>();
        var button = panel.GetComponentInChildren<ConfirmableCurrencyPurchaseButton>();
        int characters = inventory.GetNumOwnedCharacters();

        input.text = "hero star";
        Press(button.Button);
        Assert.Contains("Codes use only letters and numbers.", Messages());
        Assert.Equal(0, LocalApiGateway.CallCount);
        Press(Object.FindObjectOfType<MessageModal>());
        Engine.RunFor(2f);
        Assert.DoesNotContain("Codes use only letters and numbers.", Messages());

        Assert.False(Submit(panel, button, input, "nosuchcode"));
        Assert.Contains("That code is not valid.", Messages());
        CodeRedeemServer.Add("ONCEONLY", "character-3-hero_red", "SingleUse", 1);
        Assert.True(Submit(panel, button, input, "ONCEONLY"));
        Assert.False(Submit(panel, button, input, "ONCEONLY"));
        Assert.Contains("That code has already been redeemed.", Messages());
        CodeRedeemServer.Add("REDSWORD", "weapon-3-red_sword", "SingleUse", 1);
        Assert.True(Submit(panel, button, input, "REDSWORD"));
        Assert.Contains(inventory.GetAllWeapons(), (w) => w.Representation.WeaponBase.BaseID == "red_sword" && w.Progress.StarTier.Current == 3);
        CodeRedeemServer.Add("NOTHINGHERE", "title-3-red_sword", "SingleUse", 1);
        Assert.False(Submit(panel, button, input, "NOTHINGHERE"));
        Assert.Contains("The server sent an answer we could not read.", Messages());
        LocalApiGateway.Reachable = false;
        Assert.False(Submit(panel, button, input, "WELCOME2017"));
        Assert.Contains("Could not connect. Please try again later.", Messages());
        Assert.True(errors.Count == 0, string.Join("\n", errors));

        LocalApiGateway.Reachable = true;
        CodeRedeemServer.Add("OLDKNIGHT", "character-3-char_knight", "SingleUse", 1);
        Assert.False(Submit(panel, button, input, "OLDKNIGHT"));
        Assert.Contains("The reward for that code could not be found.", Messages());
        Assert.Equal(characters + 1, inventory.GetNumOwnedCharacters());
    }
}
