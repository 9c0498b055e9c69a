using System.IO;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Xunit;

public class UtilityBehaviourTests : EngineTest
{
    public override void Dispose()
    {
        Application.targetFrameRate = -1;
        base.Dispose();
    }

    [Fact]
    public void ScreenshotToolWritesANumberedPngOnItsKey()
    {
        string folder = Path.Combine(Application.dataPath, "screenshots");
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        try
        {
            Screen.SetSize(64, 32);
            new GameObject("Screenshots").AddComponent<ScreenshotTool>();
            Engine.Step();
            Assert.False(Directory.Exists(folder));
            Input.PressKey(KeyCode.K);
            Engine.Step();
            Input.PressKey(KeyCode.K);
            Engine.Step();

            byte[] png = File.ReadAllBytes(Path.Combine(folder, "Screenshot_1.png"));
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[..8]);
            Assert.Equal(new byte[] { 0, 0, 0, 64, 0, 0, 0, 32 }, png[16..24]);
            Assert.True(File.Exists(Path.Combine(folder, "Screenshot_2.png")));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void PerformanceTrackerAveragesTheFrameRateOverItsInterval()
    {
        Application.targetFrameRate = 60;
        PerformanceTracker tracker = new GameObject("Tracker").AddComponent<PerformanceTracker>();
        Engine.Run(3);
        Assert.Equal(60f, tracker.AverageFPS);
        Engine.RunFor(0.5f);
        Assert.Equal(30f, tracker.AverageFPS, 2);
    }

    [Fact]
    public void FaceCameraTurnsToTheMainCamera()
    {
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        camera.gameObject.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(10f, 20f, 0f);
        FaceCamera billboard = new GameObject("Billboard").AddComponent<FaceCamera>();
        Engine.Step();
        Assert.True(Quaternion.Angle(camera.transform.rotation, billboard.transform.rotation) < 0.01f);

        camera.orthographic = false;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.transform.rotation = Quaternion.identity;
        Engine.Step();
        Assert.True(Quaternion.Angle(Quaternion.identity, billboard.transform.rotation) < 0.01f);
    }

    [Fact]
    public void SkipToMinimumTimeInStateJumpsTheStateAhead()
    {
        Animator animator = new GameObject("Animated").AddComponent<Animator>();
        animator.Play("Intro", 0, 0f);
        SkipToMinimumTimeInState skip = ScriptableObject.CreateInstance<SkipToMinimumTimeInState>();
        skip.MinimumTimeInState = 0.75f;
        skip.OnStateEnter(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("Intro"));
        Assert.InRange(state.normalizedTime, 0.75f, 0.8f);
    }

    [Fact]
    public void ResolutionServicesGiveTheTargetResolution()
    {
        Resolution full = new Resolution { width = 1920, height = 1080 };
        IScreenResolutionService standalone = new StandaloneResolutionService(full);
        Assert.Equal(1920, standalone.TargetScreenResolution.width);

        IScreenResolutionService roomy = new ResolutionBasedOnSystemMemoryService(SystemInfo.systemMemorySize - 1, full);
        Assert.Equal(1080, roomy.TargetScreenResolution.height);
        IScreenResolutionService lowMemory = new ResolutionBasedOnSystemMemoryService(SystemInfo.systemMemorySize, full);
        Assert.Equal(1440, lowMemory.TargetScreenResolution.width);
        Assert.Equal(810, lowMemory.TargetScreenResolution.height);
    }
}
