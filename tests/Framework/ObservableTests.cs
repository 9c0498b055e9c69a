using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Xunit;

public class ObservableTests
{
    [Fact]
    public void ObservablesReportOnlyRealChanges()
    {
        int changes = 0;
        ObservableStruct<Vector3> position = new ObservableStruct<Vector3>(Vector3.zero);
        position.OnValueChanged += () => changes++;
        position.UpdateValue(new Vector3(0f, 0f, 0.000001f));
        position.UpdateValue(Vector3.one);
        Assert.Equal(1, changes);

        ObservableClass<string> name = new ObservableClass<string>("a");
        name.OnValueChanged += () => changes++;
        name.UpdateValue("a");
        name.UpdateValue("b");
        Assert.Equal(2, changes);

        ObservableList<string> list = new ObservableList<string>(new[] { "x" });
        list.OnValueChanged += () => changes++;
        list.UpdateElements("x");
        list.UpdateElements("x", "y");
        list.UpdateElements((IEnumerable<string>)null);
        Assert.Equal(4, changes);
        Assert.Empty(list.Current);

        ObservableNullableStruct<int> maybe = new ObservableNullableStruct<int>();
        maybe.OnValueChanged += () => changes++;
        Assert.False(maybe.HasCurrentValue());
        maybe.UpdateValue(3);
        maybe.UpdateValue(3);
        maybe.UpdateValue(null);
        Assert.Equal(6, changes);
    }

    [Fact]
    public void WrappersFollowTheObservableTheyArePointedAt()
    {
        ObservableStruct<int> first = new ObservableStruct<int>(1);
        ObservableStruct<int> second = new ObservableStruct<int>(2);
        ObservableWrapper<int> wrapper = new ObservableWrapper<int>(first);
        List<int> seen = new List<int>();
        wrapper.OnValueChanged += () => { int v; wrapper.TryGetCurrentValue(out v); seen.Add(v); };
        first.UpdateValue(5);
        wrapper.UpdateWrappedObservable(second);
        first.UpdateValue(6);
        second.UpdateValue(7);
        wrapper.UpdateWrappedObservable(null);
        Assert.Equal(new[] { 5, 2, 7, 0 }, seen);
        Assert.False(wrapper.HasCurrentValue());

        ObservableWrapperWithDefault<int> withDefault = new ObservableWrapperWithDefault<int>(-1);
        Assert.Equal(-1, withDefault.Current);
        withDefault.UpdateWrappedObservable(second);
        Assert.Equal(7, withDefault.Current);

        ObservableClass<string> a = new ObservableClass<string>("a");
        ObservableClassWrapper<string> classWrapper = new ObservableClassWrapper<string>(a);
        classWrapper.UpdateWrappedObservable(new ObservableClass<string>("b"));
        a.UpdateValue("ignored");
        Assert.Equal("b", classWrapper.Current);
    }

    [Fact]
    public void ConvertersMapValuesAndObservables()
    {
        ObservableStruct<int> count = new ObservableStruct<int>(2);
        ObservableConverterWithDefault<string, int> label = new ObservableConverterWithDefault<string, int>("none", (int n) => "x" + n, count);
        int changes = 0;
        label.OnValueChanged += () => changes++;
        count.UpdateValue(3);
        Assert.Equal("x3", label.Current);
        label.UpdateWrappedObservableAndDefault("empty", null);
        Assert.Equal("empty", label.Current);
        Assert.Equal(2, changes);

        ObservableClass<ObservableStruct<int>> holder = new ObservableClass<ObservableStruct<int>>(count);
        ObservableConverter<int, ObservableStruct<int>> inner = new ObservableConverter<int, ObservableStruct<int>>(o => (IObservable<int>)o, holder);
        count.UpdateValue(9);
        int value;
        Assert.True(inner.TryGetCurrentValue(out value));
        Assert.Equal(9, value);
        holder.UpdateValue(new ObservableStruct<int>(4));
        inner.TryGetCurrentValue(out value);
        Assert.Equal(4, value);

        ObservableValueExists<string> exists = new ObservableValueExists<string>(new ObservableClass<string>());
        Assert.False(exists.Current);
    }
}
