using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ShopDescriptorTests : MenuTest
{
    [Fact]
    public void AnOfferWithADescriptionOverrideShowsItsRewardsInTheModalCarouselUntilTheModalCloses()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m + st); };
        ShopTab(ProgramBoot.ToMenu(DataPath), "Crystals");

        Press(Object.FindObjectsOfType<ShopPurchasableButton>().First(b => b.PurchasablePriceText.text == "<style=\"PremiumCurrency\">90</style>").Button);
        Engine.RunFor(0.5f);
        ShopPurchaseModal modal = Object.FindObjectOfType<ShopPurchaseModal>();
        Assert.True(modal.SequenceInfoWindow.gameObject.activeSelf);
        var panels = modal.SequenceInfoWindow.GetComponentsInChildren<TextualDescriptorPanel>()
            .Select(p => p.transform.Find("titleText").GetComponent<TextMeshProUGUI>().text + "|" + p.transform.Find("text").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new[] { "Common Crystal|Holds a random character or weapon." }, panels);

        Press(modal.transform.Find("Close").GetComponent<UnityEngine.UI.Button>());
        Engine.RunFor(1f);
        Assert.False(modal.CanvasGroup.blocksRaycasts);
        Assert.Empty(modal.SequenceInfoWindow.GetComponentsInChildren<TextualDescriptorPanel>());
        Assert.True(errors.Count == 0, string.Join("\n", errors));
    }
}
