using System;
using System.Collections.Generic;
using System.Reflection;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Xunit;

public class PhysicsZoneTests : EngineTest
{
    [Fact]
    public void ContactListener3DReportsTheObjectEnteringAndLeaving()
    {
        PhysicsContactListener3D zone = new GameObject("Zone").AddComponent<PhysicsContactListener3D>();
        zone.gameObject.AddComponent<Collider>();
        Collider other = new GameObject("Other").AddComponent<Collider>();
        other.gameObject.AddComponent<Rigidbody>();
        List<PhysicsZoneHandlerEventInfo<Collider>> entered = new List<PhysicsZoneHandlerEventInfo<Collider>>();
        List<Collider> exited = new List<Collider>();
        zone.ObjectEntered += entered.Add;
        zone.ObjectExited += exited.Add;

        Send(zone, "OnTriggerEnter", other);
        Send(zone, "OnTriggerStay", other);
        Engine.Step();
        Assert.Single(entered);
        Assert.Same(other, entered[0].Object);
        Assert.True(entered[0].ContactPromise.IsPending());

        Send(zone, "OnTriggerExit", other);
        Assert.True(entered[0].ContactPromise.IsResolved());
        Assert.Equal(new[] { other }, exited);

        Send(zone, "OnCollisionEnter", new Collision { collider = other });
        Assert.Equal(2, entered.Count);
        Send(zone, "OnCollisionExit", new Collision { collider = other });
        Assert.Equal(2, exited.Count);
    }

    [Fact]
    public void ContactListener2DEndsTheContactOnceTheCollidersNoLongerTouch()
    {
        PhysicsContactListener2D zone = new GameObject("Zone").AddComponent<PhysicsContactListener2D>();
        zone.gameObject.AddComponent<Collider2D>();
        Collider2D other = new GameObject("Other").AddComponent<Collider2D>();
        PhysicsZoneHandlerEventInfo<Collider2D> info = null;
        zone.ObjectEntered += e => info = e;

        Send(zone, "OnTriggerEnter2D", other);
        Assert.Same(other, info.Object);
        Assert.True(info.ContactPromise.IsPending());

        Engine.Step();
        Assert.True(info.ContactPromise.IsResolved());
    }

    [Fact]
    public void DestroyedColliderRejectsItsContactAndUnknownObjectsAreIgnored()
    {
        PhysicsContactListener3D zone = new GameObject("Zone").AddComponent<PhysicsContactListener3D>();
        Collider other = new GameObject("Other").AddComponent<Collider>();
        PhysicsZoneHandlerEventInfo<Collider> info = null;
        zone.ObjectEntered += e => info = e;
        Send(zone, "OnTriggerEnter", other);

        UnityEngine.Object.Destroy(other.gameObject);
        Engine.Run(2);
        Assert.True(info.ContactPromise.IsRejected());
        Assert.IsType<ObjectDestroyedException>(info.ContactPromise.Error);

        ZoneOfMarkers markers = new GameObject("Markers").AddComponent<ZoneOfMarkers>();
        int count = 0;
        markers.ObjectEntered += e => count++;
        Send(markers, "OnTriggerEnter", new GameObject("Plain").AddComponent<Collider>());
        Collider marked = new GameObject("Marked").AddComponent<Collider>();
        marked.gameObject.AddComponent<Marker>();
        Send(markers, "OnTriggerEnter", marked);
        Assert.Equal(1, count);
    }

    private static void Send(Component target, string message, object argument)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (method != null)
            {
                method.Invoke(target, new[] { argument });
                return;
            }
        }
        throw new MissingMethodException(target.GetType().Name, message);
    }

    private class Marker : MonoBehaviour
    {
    }

    private class ZoneOfMarkers : PhysicsZoneHandler3D<Marker>
    {
    }
}
