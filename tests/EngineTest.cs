using System;
using System.IO;
using System.Reflection;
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
        UnityEngine.Random.InitState(1);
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

    // A player's press on a control, as the input module sends it.
    public static void Press(Component control)
    {
        Assert.True(UnityEngine.EventSystems.StandaloneInputModule.Press(control.gameObject), control.name + " can't be pressed");
    }

    // A field as a scene or prefab fills it in the editor.
    protected static T Set<T>(T target, string field, object value)
    {
        FieldInfo info = FieldOf(target, field);
        info.SetValue(target, info.FieldType.IsEnum && value is string ? Enum.Parse(info.FieldType, (string)value) : value);
        return target;
    }

    protected static T Field<T>(object target, string field)
    {
        return (T)FieldOf(target, field).GetValue(target);
    }

    private static FieldInfo FieldOf(object target, string field)
    {
        FieldInfo info = null;
        for (Type type = target.GetType(); info == null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        return info;
    }
}
