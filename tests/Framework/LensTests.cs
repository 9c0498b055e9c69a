using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using Xunit;

public class LensTests
{
    [Fact]
    public void LensManagerKeepsCreationOrderAndReportsChanges()
    {
        LensManager<BooleanLens> manager = new LensManager<BooleanLens>();
        int changes = 0;
        manager.OnLensesChanged += () => changes++;
        BooleanLens first = manager.CreateLens();
        BooleanLens second = manager.CreateLens();
        Assert.Equal(new[] { first, second }, manager.TypedLenses);
        Assert.Equal(2, changes);
        first.Finish();
        first.Finish();
        Assert.Equal(new[] { second }, manager.TypedLenses);
        Assert.Equal(3, changes);
        Assert.True(first.IsNullOrFinished());
        bool emptied = false;
        manager.LensesResolved().Done(() => emptied = true);
        second.Finish();
        Assert.True(emptied);
    }

    [Fact]
    public void BatchUpdatesReportOnceWhenTheLastBatchCloses()
    {
        BooleanLensManager manager = new BooleanLensManager();
        int changes = 0;
        manager.OnLensesChanged += () => changes++;
        using (manager.BatchUpdates())
        {
            using (manager.BatchUpdates())
            {
                manager.CreateLens();
                manager.CreateLens().Finish();
            }
            Assert.Equal(0, changes);
        }
        Assert.Equal(1, changes);
        Assert.True(manager.AnyLensesExist());
    }

    [Fact]
    public void MutableLensesReportDataChangesAndCombine()
    {
        LensManager<MutableLens<float>, float> speeds = new LensManager<MutableLens<float>, float>(1f);
        Assert.Equal(1f, speeds.MultiplyLensValues());
        Assert.True(float.IsNaN(speeds.MaxLensValue()));
        MutableLens<float> half = speeds.CreateLens();
        MutableLens<float> triple = speeds.CreateLens();
        List<float> previous = new List<float>();
        triple.UpdateDelegate = (old, lens) => previous.Add(old);
        half.SetData(0.5f);
        triple.SetData(3f);
        triple.SetData(3f);
        Assert.Equal(new[] { 1f }, previous);
        Assert.Equal(1.5f, speeds.MultiplyLensValues());
        Assert.Equal(3f, speeds.MaxLensValue());
        MutableLens<float> finished = null;
        half.FinishDelegate = lens => finished = lens;
        half.Finish();
        Assert.Same(half, finished);
        Assert.Equal(3f, speeds.MultiplyLensValues());
        List<ILens<float>> all = new List<ILens<float>>(speeds.Lenses);
        new List<MutableLens<float>> { triple }.FlushLenses();
        Assert.False(speeds.AnyLensesExist());
        Assert.Single(all);
    }
}
