using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using Xunit;

public class TimeAndHierarchyTests : EngineTest
{
    [Fact]
    public void TopTimeDilationLensDrivesTimeScaleAndPauseHoldsIt()
    {
        TimeDilationManager manager = new GameObject("Time").AddComponent<TimeDilationManager>();
        Engine.Step();
        TimeDilationLens slow = manager.RequestOverride();
        slow.Config = new TimeDilationConfig { TimeScale = 0.5f, Priority = 1, MaxVelocity = float.MaxValue };
        TimeDilationLens fast = manager.RequestOverride();
        fast.Config = new TimeDilationConfig { TimeScale = 2f, Priority = 0, MaxVelocity = float.MaxValue };
        Engine.Step();
        Assert.Equal(0.5f, Time.timeScale);
        IDestructibleLens pause = manager.PauseGame();
        Engine.Run(3);
        Assert.Equal(0f, Time.timeScale);
        pause.Finish();
        slow.Finish();
        Engine.Step();
        Assert.Equal(2f, Time.timeScale);
        fast.Finish();
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PoolingServiceReusesReleasedObjects()
    {
        PoolingService pool = new GameObject("Pool").AddComponent<PoolingService>();
        Transform parent = new GameObject("Parent").transform;
        System.Func<Recorder> create = () => new GameObject("Pooled").AddComponent<Recorder>();
        Recorder first = pool.Claim(create, parent);
        Assert.Same(parent, first.transform.parent);
        pool.Release(first);
        Assert.False(first.gameObject.activeSelf);
        Recorder again = pool.Claim(create, parent);
        Assert.Same(first, again);
        Assert.True(again.gameObject.activeSelf);
        Assert.NotSame(first, pool.Claim(create, parent));
    }

    [Fact]
    public void SetParentWithCallbacksReachesTheHierarchyBreadthFirst()
    {
        List<string> order = new List<string>();
        Recorder root = Node("root", null, order);
        Recorder child = Node("child", root.transform, order);
        Node("grandchild", child.transform, order);
        Recorder sibling = Node("sibling", root.transform, order);
        Transform newParent = new GameObject("newParent").transform;

        root.transform.SetParentWithCallbacks(newParent);
        Assert.Equal(new[] { "root:ParentChanged:0", "sibling:ParentChanged:1", "child:ParentChanged:1", "grandchild:ParentChanged:2" }, order);

        order.Clear();
        child.transform.SetSiblingIndexWithCallbacks(1);
        Assert.Equal(new[] { "sibling:SiblingIndexChanged:0", "child:SiblingIndexChanged:0", "grandchild:SiblingIndexChanged:1" }, order);
        Assert.Equal(1, child.transform.GetSiblingIndex());
    }

    private static Recorder Node(string name, Transform parent, List<string> order)
    {
        Recorder recorder = new GameObject(name).AddComponent<Recorder>();
        recorder.transform.SetParent(parent);
        recorder.Order = order;
        return recorder;
    }

    private class Recorder : MonoBehaviour, IHierarchyComponent
    {
        public List<string> Order;

        public void HierarchyChanged(HierarchyComponentEvent evt)
        {
            Order.Add(name + ":" + evt.EventType + ":" + evt.DistanceUpHierarchy);
        }
    }
}
