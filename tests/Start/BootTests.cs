using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : EngineTest
{
    private readonly List<string> log = new List<string>();

    public BootTests()
    {
        Program.Setup(DataPath);
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
    }

    public override void Dispose()
    {
        RuntimeAnimatorController.Shared.Clear();
        base.Dispose();
    }

    [Fact]
    public void SceneStartRunsTheOnlineStepsThenTheBootstrapUnderItsLoadingScreen()
    {
        SceneManager.LoadScene("SceneStart");
        Assert.True(Engine.RunUntil(() => SceneManager.GetSceneByName("SceneBootstrap").isLoaded, 600));
        Engine.Run(10);
        Assert.Contains("OBB resolution process complete", log);
        Assert.Contains("Live ops resolution process complete", log);
        Assert.Contains(log, line => line.StartsWith("DDNA info resolution process complete"));
        Assert.False(SceneManager.GetSceneByName("SceneLiveOps").IsValid());
        Assert.False(SceneManager.GetSceneByName("SceneDDNASegments").IsValid());
        Assert.True(Object.FindObjectOfType<LoadingPanel>().IsOffscreen);
    }

    [Fact]
    public void WithoutTheExpansionFileOnAndroidTheBootStopsAfterTheLicenceCheck()
    {
        Application.platform = RuntimePlatform.Android;
        SceneManager.LoadScene("SceneStart");
        Engine.Run(300);
        Assert.Contains(log, line => line.StartsWith("OBB resolution process failed"));
        Assert.DoesNotContain("Commencing live ops resolution process...", log);
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void LoadingScreenAndInputBlockStayWhileAnyLensIsHeld()
    {
        LoadingPanel panel = new GameObject("Loading").AddComponent<LoadingPanel>();
        panel.PanelAnimator = panel.gameObject.AddComponent<Animator>();
        ILens first = panel.CreateLens();
        ILens second = panel.CreateLens();
        Engine.Run(3);
        Assert.True(panel.IsDisplayingLoadScreen);
        first.Finish();
        Engine.Run(3);
        Assert.True(panel.IsDisplayingLoadScreen);
        second.Finish();
        Engine.Run(3);
        Assert.True(panel.IsOffscreen);

        InputBlockingOverlay overlay = new GameObject("Overlay").AddComponent<InputBlockingOverlay>();
        Placeholders.Fill(overlay);
        ILens block = overlay.RequestBlockInput();
        GameObject blocker = overlay.transform.GetChild(0).gameObject;
        Assert.True(overlay.IsBlocking);
        Assert.True(blocker.activeSelf);
        block.Finish();
        Assert.False(overlay.IsBlocking);
        Assert.False(blocker.activeSelf);
    }
}
