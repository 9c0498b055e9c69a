using System.Collections.Generic;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Dialog.Test;
using DALRARA.SwitchBlade.LocalizationTools;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class LocalizedDialogTests : EngineTest
{
    private class LocalizationSceneInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Installer<ZenjectLocalizationMappingInstaller>.Install(Container);
            Container.Bind<ILanguageService>().To<OverriddenSystemLanguageService>().AsSingle().WithArguments(SystemLanguage.English);
            Installer<ZenjectLocalizationResourcesInstaller>.Install(Container);
            Container.Bind<ILocalizationXMLParser>().To<GeneralLocalizationXMLParser>().AsSingle();
            Container.Bind<ILocalizationAssetLocationMapper>().FromInstance(new LocalizationMapper("Localization"));
            Container.Bind<RenroRiaScriptableDatabase>().AsSingle();
        }
    }

    private static GameObject DialogBox()
    {
        GameObject box = new GameObject("DialogBox", typeof(RectTransform));
        box.AddComponent<DialogNameDisplayer>().Text = box.AddComponent<TextMeshProUGUI>();
        GameObject portrait = new GameObject("Portrait", typeof(RectTransform));
        portrait.transform.SetParent(box.transform, false);
        box.AddComponent<DialogPortraitDisplayer>().PortraitParent = (RectTransform)portrait.transform;
        TextDisplayer text = new GameObject("Text").AddComponent<TextDisplayer>();
        text.transform.SetParent(box.transform, false);
        text.Text = text.gameObject.AddComponent<TextMeshProUGUI>();
        box.AddComponent<DialogTextSequencer>().TextDisplayer = text;
        return box;
    }

    [Fact]
    public void LocalizationTestSceneQueuesTheNumberedLinesWithTheirAttributes()
    {
        DialogQueueLocalizationTest sceneTest = null;
        SceneRegistry.Register("DialogLocalization", scene =>
        {
            GameObject context = new GameObject("Context");
            context.AddComponent<SceneContext>();
            context.AddComponent<LocalizationSceneInstaller>();
            context.GetComponent<SceneContext>().Installers.Add(DialogBox().AddComponent<DialogQueueInstaller>());
            context.AddComponent<DialogQueueExample2Installer>();
            context.AddComponent<RenroRiaDialogInstaller>();
            sceneTest = new GameObject("Test").AddComponent<DialogQueueLocalizationTest>();
            sceneTest.LocalizationKeys.Add("tutorial_intro_01");
        });
        SceneManager.LoadSceneAsync("DialogLocalization", LoadSceneMode.Single);
        Engine.Run(2);

        DiContainer container = Context.ContainerFor(sceneTest.gameObject);
        DialogQueue queue = container.Resolve<DialogQueue>();
        List<LocalizedDialogLine> lines = container.Resolve<LocalizedDialogGenerator>().Generate("tutorial_intro_01", queue);
        Assert.Equal(3, lines.Count);
        Assert.Equal("Welcome, <b>Champion</b>!", lines[0].MarkupText.Text);
        Assert.True(lines[0].Pauses && !lines[0].PortraitId.Value.OrientedRight);
        Assert.Equal("hero_red", lines[1].PortraitId.Value.CharacterId);
        Assert.True(lines[1].BlocksAdvancement && !lines[1].PortraitId.Value.OrientedRight);
        Assert.Equal(0.5f, lines[1].DurationLimitAfterRollout);
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(0.5f, container.Resolve<LocalizedDialogGenerator>().Generate("tutorial_intro_01", queue)[1].DurationLimitAfterRollout); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.True(!lines[2].Interrupts && lines[2].PortraitId == null);
        Assert.True(container.Resolve<LocalizedDialogGenerator>().Generate("tutorial_alert_01", queue)[0].Interrupts);
        Assert.Single(container.Resolve<LocalizedDialogGenerator>().Generate("tutorial_intro_02", queue, "block_advancement"));

        TMP_Text shown = queue.GetComponentInChildren<TextDisplayer>().Text;
        Engine.RunUntil(() => shown.text == "Welcome, <b>Champion</b>!", 120);
        Assert.Equal("Blue Hero", queue.GetComponent<DialogNameDisplayer>().Text.text);
        Assert.Equal(1f, queue.transform.Find("Portrait").GetChild(0).localScale.x);
        queue.TryAdvanceNow();
        Engine.RunUntil(() => shown.text == "Good luck!", 240);
        Assert.Equal("Good luck!", shown.text);

        RenroRiaDialogService service = container.Resolve<RenroRiaDialogService>();
        IPendingDialog dialog = service.StartDialog("tutorial_alert_01");
        Engine.RunUntil(() => dialog.HasStarted.IsResolved(), 120);
        dialog.RequestFinish();
        Engine.RunUntil(() => dialog.HasFinished.IsResolved(), 120);
        Assert.True(dialog.HasFinished.IsResolved());
        Assert.True(service.StartDialog("no_such_dialog").HasFinished.IsResolved());
    }
}
