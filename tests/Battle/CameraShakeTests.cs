using DALRARA.SwitchBlade.CameraTools;
using UnityEngine;
using Xunit;
using Zenject;

public class CameraShakeTests : EngineTest
{
    [Fact]
    public void ShakeAddsARandomOffsetThatDecaysAway()
    {
        var cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        var camera = cameraObject.AddComponent<Camera>();
        var container = new DiContainer();
        ZenjectCameraShakeInstaller.Install(container, 100);
        var shaker = container.Resolve<CameraShakeManager>();
        Assert.Equal(100, shaker.OffsetLayer);
        Engine.Run(3);
        Vector3 rest = camera.transform.position;

        shaker.Shake(1f, 1f);
        float early = 0f;
        float late = 0f;
        for (int i = 0; i < 30; i++)
        {
            Engine.Step();
            float distance = Vector3.Distance(camera.transform.position, rest);
            if (i < 8) early = Mathf.Max(early, distance);
            else if (i >= 22) late = Mathf.Max(late, distance);
        }
        Assert.True(early > 0.3f);
        Assert.True(late < early * 0.5f);
        Engine.RunFor(0.5f);
        Assert.Equal(0f, Vector3.Distance(camera.transform.position, rest), 3);
    }
}
