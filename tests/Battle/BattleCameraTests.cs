using DALRARA.SwitchBlade.CameraTools;
using UnityEngine;
using Xunit;
using Zenject;

public class BattleCameraTests : EngineTest
{
    readonly DiContainer container = new DiContainer();
    readonly Camera camera;

    public BattleCameraTests()
    {
        var cameraObject = new GameObject("CombatCamera");
        camera = cameraObject.AddComponent<Camera>();
        container.Bind<ICameraConfig>().FromInstance(new CameraConfig
        {
            Move = new CameraConfigDimension(0.1f, 1000f),
            Rotate = new CameraConfigDimension(0.1f, 1000f),
            Zoom = new CameraConfigDimension(0.1f, 1000f)
        });
        container.Bind<ICameraHandlerSource>()
            .FromMethod(c => new CameraSource { CameraHandler = c.Container.InstantiateComponent<CameraHandler>(cameraObject) })
            .AsSingle();
    }

    RectTransformCameraOverrideHandle Handle(Vector3 centre, float priority, int offsetLayer = -1)
    {
        var frame = new GameObject("Frame", typeof(RectTransform)).GetComponent<RectTransform>();
        frame.sizeDelta = new Vector2(16, 9);
        frame.position = centre;
        var handleObject = new GameObject("Handle");
        handleObject.SetActive(false);
        var handle = handleObject.AddComponent<RectTransformCameraOverrideHandle>();
        Set(handle, "priority", priority);
        Set(handle, "offsetLayer", offsetLayer);
        container.Inject(handle);
        handle.SetRectTransformTarget(frame);
        handleObject.SetActive(true);
        return handle;
    }

    [Fact]
    public void HighestPriorityFrameDrivesTheCameraAndShiftToJumpsAtOnce()
    {
        var low = Handle(new Vector3(-5, 0, 0), 1);
        var high = Handle(new Vector3(5, 2, 0), 2);

        low.ShiftTo();
        Assert.Equal(-5f, camera.transform.position.x, 2);

        Engine.RunFor(3f);
        Assert.Equal(5f, camera.transform.position.x, 1);
        Assert.Equal(2f, camera.transform.position.y, 1);

        high.gameObject.SetActive(false);
        Engine.Step();
        Assert.True(camera.transform.position.x > 0f);
        Engine.RunFor(3f);
        Assert.Equal(-5f, camera.transform.position.x, 1);
        Assert.Equal(0f, camera.transform.position.y, 1);
    }

    [Fact]
    public void ShiftToOnTheLowestOffsetLayerJumpsAtOnce()
    {
        Handle(new Vector3(-5, 3, 0), 1, 0).ShiftTo();
        Assert.Equal(-5f, camera.transform.position.x, 2);
        Assert.Equal(3f, camera.transform.position.y, 2);
    }
}
