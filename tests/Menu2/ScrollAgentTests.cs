using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

public class ScrollAgentTests : EngineTest
{
    private DiContainer container;
    private RectTransform viewport;
    private RectTransform content;
    private ScrollAgent agent;

    // Viewport 100x100 over content 400x200, magnification 0.5..2. No installer in src binds the agent, so this binds what its injected members ask for.
    private ScrollAgentPaginationController Build(bool paginate = false, IScrollAgentCoordinateService coordinates = null)
    {
        Screen.SetSize(100, 100);
        Engine.Step();
        container = new DiContainer();
        viewport = new GameObject("Viewport").AddComponent<RectTransform>();
        viewport.sizeDelta = new Vector2(100, 100);
        content = new GameObject("Content").AddComponent<RectTransform>();
        content.sizeDelta = new Vector2(400, 200);
        content.SetParent(viewport, false);
        container.Bind<RectTransform>().WithId("viewport").FromInstance(viewport);
        container.Bind<RectTransform>().WithId("content").FromInstance(content);
        container.Bind<RectTransform>().WithId("gridcontent").FromInstance(content);
        container.Bind<IScrollAgentCoordinateService>().FromInstance(coordinates ?? new CoordinateServiceScrollRect(viewport, content, 0.5f, 2f));
        container.Bind<IScrollAgentConfigurationService>().FromInstance(new ScrollAgentConfigurationService { TranslationDeceleration = 600f });
        container.Bind<Camera>().FromInstance(new GameObject("Camera").AddComponent<Camera>());
        container.Bind<int>().WithId("increments").FromInstance(10);
        container.Bind<ScrollAgent.Factory>().AsSingle();
        agent = container.Resolve<ScrollAgent.Factory>().Create(viewport);
        agent.Initialize();
        container.Bind<ScrollAgent>().FromInstance(agent);
        ScrollAgentPaginationController pagination = null;
        if (paginate)
        {
            pagination = new GameObject("Pagination").AddComponent<ScrollAgentPaginationController>();
            container.Bind<IPaginationService>().FromInstance(pagination);
            container.Bind<ScrollAgentPaginationController.PaginationConfig>().FromInstance(new ScrollAgentPaginationController.PaginationConfig(1, 4));
            Add(pagination.gameObject, pagination);
            container.Inject(agent);
        }
        return pagination;
    }

    private T Add<T>(GameObject on, T component = null) where T : MonoBehaviour
    {
        component = component ?? on.AddComponent<T>();
        container.Inject(component);
        (component as SwitchBladeInitializableBehaviour)?.Initialize();
        return component;
    }

    private static PointerEventData Pointer(int id, float x, float y = 0)
    {
        return new PointerEventData(null) { pointerId = id, position = new Vector2(x, y) };
    }

    [Fact]
    public void DragPansWithInertiaAndRubberBandsAtTheEdges()
    {
        Build();
        Add<ScrollAgentUIController>(viewport.gameObject);
        Vector2? projected = null;
        agent.OnPlayerReleasedDrag += p => projected = p;

        agent.OnBeginDrag(Pointer(0, 0));
        Engine.Step();
        agent.OnDrag(Pointer(0, -10));
        Engine.Step();
        agent.OnDrag(Pointer(0, -20));
        Assert.True(agent.IsDragging.Current);
        Assert.Equal(20f, agent.FramePosition.Current.x, 3);
        Assert.Equal(-20f, content.localPosition.x, 3);
        agent.OnEndDrag(Pointer(0, -20));
        Assert.False(agent.IsDragging.Current);

        Engine.Step();
        Assert.True(agent.FramePosition.Current.x > 20f);
        Engine.RunFor(2f);
        Assert.Equal(projected.Value.x, agent.FramePosition.Current.x, 0);
        Assert.True(agent.FramePosition.Current.x > 40f);

        agent.OnBeginDrag(Pointer(0, 0));
        agent.OnDrag(Pointer(0, -300));
        float stretched = agent.FramePosition.Current.x;
        Assert.InRange(stretched, 150.5f, 250f);
        agent.OnEndDrag(Pointer(0, -300));
        Engine.RunFor(2f);
        Assert.Equal(150f, agent.FramePosition.Current.x, 1);
        Assert.Equal(0f, agent.FramePosition.Current.y, 3);
    }

    [Fact]
    public void AFlingKeepsTheDirectionOfTheMoveThatBeganTheDrag()
    {
        Build();
        agent.OnBeginDrag(new PointerEventData(null) { pointerId = 0, position = new Vector2(-10, 0), delta = new Vector2(-10, 0) });
        Engine.Step();
        agent.OnDrag(Pointer(0, -20));
        agent.OnEndDrag(Pointer(0, -20));
        Engine.Step();
        Assert.True(agent.FramePosition.Current.x > 10.5f);
    }

    [Fact]
    public void AWorldFrameDragMovesByTheScreensShareOfTheVisibleFrame()
    {
        Build(coordinates: new CoordinateServiceXY(new Rect(-500, -500, 1000, 1000), new Vector2(100, 50), true) { MinMagnification = 0.5f, MaxMagnification = 2f });
        Screen.SetSize(300, 100);
        agent.OnBeginDrag(Pointer(0, 150, 50));
        agent.OnDrag(Pointer(0, 120, 30));
        Assert.Equal(15f, agent.FramePosition.Current.x, 3);
        Assert.Equal(10f, agent.FramePosition.Current.y, 3);
    }

    [Fact]
    public void PinchAndWheelZoomWithinLimitsAroundThePointer()
    {
        Build();
        agent.OnBeginDrag(Pointer(0, -10));
        agent.OnBeginDrag(Pointer(1, 10));
        Assert.True(agent.IsPinching.Current);
        agent.OnDrag(Pointer(1, 30));
        Assert.Equal(2f, agent.Magnification.Current, 3);
        agent.OnDrag(Pointer(1, 70));
        Assert.InRange(agent.Magnification.Current, 2.01f, 3f);
        agent.OnEndDrag(Pointer(1, 70));
        agent.OnEndDrag(Pointer(0, -10));
        Engine.RunFor(2f);
        Assert.Equal(2f, agent.Magnification.Current, 2);

        agent.AdjustMagnification(1f);
        var wheel = Add<ScrollAgentMouseWheelController>(viewport.gameObject);
        Input.SetMousePosition(new Vector3(40, 0, 0));
        float before = agent.FramePosition.Current.x + 40f / agent.Magnification.Current;
        wheel.OnScroll(new PointerEventData(null) { scrollDelta = new Vector2(0, 1) });
        Assert.True(agent.Magnification.Current > 1f);
        Assert.Equal(before, agent.FramePosition.Current.x + 40f / agent.Magnification.Current, 2);

        for (int i = 0; i < 12; i++)
        {
            wheel.OnScroll(new PointerEventData(null) { scrollDelta = new Vector2(0, -1) });
        }
        Assert.Equal(0.5f, agent.Magnification.Current, 3);
    }

    [Fact]
    public void PaginationSnapsToThePageTheReleaseProjectsOnto()
    {
        var pagination = Build(true);

        agent.OnBeginDrag(Pointer(0, 0));
        Engine.Step();
        agent.OnDrag(Pointer(0, -10));
        Engine.Step();
        agent.OnDrag(Pointer(0, -20));
        agent.OnEndDrag(Pointer(0, -20));
        Assert.Equal(2, pagination.ActiveColumn.Current);
        Engine.RunFor(2f);
        Assert.Equal(50f, agent.FramePosition.Current.x, 1);

        pagination.SetActiveColumn(0, true);
        Engine.RunFor(1f);
        Assert.Equal(-150f, agent.FramePosition.Current.x, 1);
        pagination.SetActiveColumn(7);
        Assert.Equal(0, pagination.ActiveColumn.Current);
    }

    [Fact]
    public void CarouselAdvancesEveryFiveSecondsAndStepsBothWays()
    {
        container = new DiContainer();
        var root = new GameObject("SaleWindow");
        var window = root.AddComponent<SequencedInfoWindow>();
        window.CurrentWindowHandle = new GameObject("Current").AddComponent<RectTransform>();
        window.NextWindowHandle = new GameObject("Next").AddComponent<RectTransform>();
        window.WindowRepo = new GameObject("Repo").transform;
        window.DotComp = new GameObject("Dot");
        window.DotComp.AddComponent<UnityEngine.UI.Image>();
        Add(root, window);
        int switches = 0;
        window.OnSequenceWindowSwitched += () => switches++;

        var pages = new List<RectTransform>();
        var contents = new List<SequencedInfoWindowContent>();
        for (int i = 0; i < 3; i++)
        {
            pages.Add(new GameObject("Page" + i).AddComponent<RectTransform>());
            contents.Add(new SequencedInfoWindowContent(new FinishableRectContentByDestruction(pages[i])));
        }
        window.Configure(contents, true);
        Assert.Same(window.CurrentWindowHandle, pages[0].parent);

        Engine.RunFor(4.5f);
        Assert.Equal(0, switches);
        Engine.RunFor(2f);
        Assert.Equal(1, switches);
        Assert.Same(window.CurrentWindowHandle, pages[1].parent);
        Assert.Same(window.WindowRepo, pages[0].parent);

        window.PreviousInfo();
        Engine.RunFor(1f);
        window.PreviousInfo();
        Engine.RunFor(1f);
        Assert.Same(window.CurrentWindowHandle, pages[2].parent);
        window.NextInfo();
        Engine.RunFor(1f);
        Assert.Same(window.CurrentWindowHandle, pages[0].parent);

        var hold = window.RequestBlockAutoForward();
        int held = switches;
        Engine.RunFor(7f);
        Assert.Equal(held, switches);
        hold.Finish();
        Engine.RunFor(6f);
        Assert.Equal(held + 1, switches);
    }
}
