using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Xunit;
using Zenject;

public class CanvasDepthAndSpeedTests : EngineTest
{
    private DiContainer BootstrapContainer()
    {
        return PlayerDataBoot.Start();
    }

    private static T Add<T>(DiContainer container, GameObject on) where T : DALRARA.SwitchBlade.SwitchBladeInitializableBehaviour
    {
        var component = on.AddComponent<T>();
        container.Inject(component);
        component.Initialize();
        return component;
    }

    private static CanvasCameraDepthHandler Canvas(DiContainer container, int layer)
    {
        var go = new GameObject("Canvas" + layer);
        go.AddComponent<Canvas>();
        var handler = Add<CanvasCameraDepthHandler>(container, go);
        handler.Layer = layer;
        return handler;
    }

    [Fact]
    public void LayerLensesGivePlaneDistanceAndSortingOrder()
    {
        var container = BootstrapContainer();
        var manager = container.Resolve<CanvasCameraDepthManager>();
        var back = Canvas(container, 0);
        var front = Canvas(container, 3);

        Assert.Equal(RenderMode.ScreenSpaceCamera, back.Canvas.renderMode);
        Assert.Same(container.Resolve<UICamera>().Camera, back.Canvas.worldCamera);
        Assert.Equal(3, front.Canvas.sortingOrder);
        Assert.Equal(UserInterfaceConstants.BaseDepth, back.Canvas.planeDistance, 3);
        Assert.Equal(UserInterfaceConstants.BaseDepth - 0.1f, front.Canvas.planeDistance, 3);

        var thick = back.RequestLens(10f);
        float thickness = UserInterfaceConstants.BaseDepth * 0.0006006745f * 10f;
        Assert.Equal(thickness, manager.GetThickness(0), 3);
        Assert.Equal(UserInterfaceConstants.BaseDepth - thickness - 0.1f, front.Canvas.planeDistance, 3);
        Assert.Equal(3, manager.GetCurrentMaxLayer());

        thick.Finish();
        back.gameObject.SetActive(false);
        Assert.Equal(UserInterfaceConstants.BaseDepth, front.Canvas.planeDistance, 3);
    }

    [Fact]
    public void SpeedControllerTakesTheStrongestHeldLens()
    {
        var container = BootstrapContainer();
        var controller = container.Resolve<InterfaceAnimationSpeedController>();
        int changes = 0;
        controller.onSeqencePanelSpeedChange += () => changes++;
        Assert.Equal(1f, controller.GetSequencePanelSpeed());

        var slow = controller.RequestLens(0, 0.5f);
        Assert.Equal(0.5f, controller.GetSequencePanelSpeed());

        var config = Add<AnimationSpeedSequencePanelConfig>(container, new GameObject("SpeedConfig"));
        Assert.Equal(2f, controller.GetSequencePanelSpeed());
        config.gameObject.SetActive(false);
        Assert.Equal(0.5f, controller.GetSequencePanelSpeed());
        config.gameObject.SetActive(true);
        Assert.Equal(2f, controller.GetSequencePanelSpeed());
        config.gameObject.SetActive(false);

        slow.Finish();
        Assert.Equal(1f, controller.GetSequencePanelSpeed());
        Assert.Equal(6, changes);
    }

    [Fact]
    public void BackButtonControllerHidesWhileALensIsHeld()
    {
        var container = BootstrapContainer();
        var controller = container.Resolve<BackButtonController>();
        var first = controller.RequestLens();
        var second = controller.RequestLens();
        first.Finish();
        Assert.True(controller.IsHidden);
        second.Finish();
        Assert.False(controller.IsHidden);
    }
}
