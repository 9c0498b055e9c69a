using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Xunit;

public class PromiseTests : EngineTest
{
    [Fact]
    public void DoneFailAndAlwaysRunForTheOutcome()
    {
        List<string> calls = new List<string>();
        Deferred resolved = new Deferred();
        resolved.Done(() => calls.Add("done")).Fail(e => calls.Add("fail")).Always(() => calls.Add("always"));
        resolved.Resolve();
        Deferred<int> rejected = new Deferred<int>();
        rejected.Fail(e => calls.Add("fail:" + e.Message));
        rejected.Always(() => calls.Add("always2"));
        rejected.Reject(new Exception("boom"));
        rejected.Done(r => calls.Add("late done"));
        Assert.Equal(new[] { "done", "always", "fail:boom", "always2" }, calls);
        Assert.True(resolved.IsResolved());
        Assert.True(rejected.IsRejected());
        Assert.Equal("boom", rejected.Error.Message);
        Deferred<int> once = new Deferred<int>();
        once.Resolve(1);
        Assert.Throws<InvalidOperationException>(() => once.Resolve(2));
    }

    [Fact]
    public void WhenWaitsForAllAndForwardsARejection()
    {
        Deferred a = new Deferred();
        Deferred<string> b = new Deferred<string>();
        IPromise<IPromise[]> all = Deferred.When(a, b);
        a.Resolve();
        Assert.True(all.IsPending());
        b.Resolve("x");
        Assert.True(all.IsResolved());
        Assert.Equal(2, all.Result.Length);

        Deferred c = new Deferred();
        Deferred d = new Deferred();
        IPromise<IPromise[]> failed = Deferred.When(new List<IPromise> { c, d });
        c.Reject(new Exception("first"));
        Assert.True(failed.IsPending());
        d.Resolve();
        Assert.True(failed.IsRejected());
        Assert.Equal("first", failed.Error.Message);
    }

    [Fact]
    public void ThenChainsPassResultsAndErrorsAlong()
    {
        Deferred<int> start = new Deferred<int>();
        Deferred<string> second = new Deferred<string>();
        IPromise<int> length = start.Then(n => { second.Resolve(new string('a', n)); return (IPromise<string>)second; })
            .ThenResolveWith(s => s.Length);
        start.Resolve(3);
        Assert.Equal(3, length.Result);

        Deferred failing = new Deferred();
        IPromise<string> recovered = failing.ThenResolveWith(() => "ok", e => "recovered " + e.Message);
        IPromise<int> chained = failing.Then(() => new Deferred<int>().Resolve(1));
        failing.Reject(new Exception("no"));
        Assert.Equal("recovered no", recovered.Result);
        Assert.True(chained.IsRejected());

        Deferred<int> target = new Deferred<int>();
        Deferred<int> source = new Deferred<int>();
        target.ResolveOrRejectWith(source);
        source.Resolve(7);
        Assert.Equal(7, target.Result);
    }

    [Fact]
    public void CoroutinesWaitOnPromisesAndTimeouts()
    {
        GameObject go = new GameObject("runner");
        Runner runner = go.AddComponent<Runner>();
        Deferred promise = new Deferred();
        Deferred neverResolved = new Deferred();
        runner.StartCoroutine(runner.WaitFor(promise));
        go.AddComponent<Runner>().StartCoroutine(neverResolved.Timeout(0.5f));
        Engine.Run(5);
        Assert.False(runner.Finished);
        promise.Resolve();
        Engine.Run(2);
        Assert.True(runner.Finished);
        Assert.True(neverResolved.IsPending());
        Engine.RunFor(0.6f);
        Assert.True(neverResolved.IsRejected());
        Assert.Equal("timed out", neverResolved.Error.Message);
    }

    private class Runner : MonoBehaviour
    {
        public bool Finished;

        public IEnumerator WaitFor(IPromise promise)
        {
            yield return promise.ToYieldInstruction();
            Finished = true;
        }
    }
}
