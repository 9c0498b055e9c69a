using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected readonly string DataPath;

    protected EngineTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "renroria-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Debug.WriteToConsole = false;
        Engine.Reset(DataPath);
    }

    public virtual void Dispose()
    {
        Engine.Reset(DataPath);
        try
        {
            Directory.Delete(DataPath, true);
        }
        catch (IOException)
        {
        }
    }
}
