/*
 * Builds stat values from modifier lenses layered over an optional parent stat. A Stat recomputes
 * through its recombiner when a modifier is added, updated or finished, or when the parent
 * changes, and it raises OnValueChanged when the result differs. StatBag groups six float stats,
 * each chained to the same stat of a parent bag. Multiplicative stats start from 1 or the parent's
 * value and multiply in each modifier. Additive stats start from 0 or the parent's value and add
 * each modifier.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public class StatBag
{
    /// <summary>
    /// With no parent, multiplicative stats start at 1 and additive ones at 0. Example: if the
    /// parent's DamageDealtDistortion is 1.5 and the child adds a modifier of 2, the child's value
    /// is 3.
    /// </summary>
    public StatBag(StatBag parent = null)
    {
        DamageDealtDistortion = new Stat<float, float>(StatExtensions.MultiplyByOne, parent != null ? parent.DamageDealtDistortion : null);
        DamageTakenDistortion = new Stat<float, float>(StatExtensions.MultiplyByOne, parent != null ? parent.DamageTakenDistortion : null);
        DazeChance = new Stat<float, float>(StatExtensions.AdditiveFromZero, parent != null ? parent.DazeChance : null);
        ComboLimitDistortion = new Stat<float, float>(StatExtensions.MultiplyByOne, parent != null ? parent.ComboLimitDistortion : null);
        DodgeChance = new Stat<float, float>(StatExtensions.AdditiveFromZero, parent != null ? parent.DodgeChance : null);
        CharacterScale = new Stat<float, float>(StatExtensions.MultiplyByOne, parent != null ? parent.CharacterScale : null);
    }

    public Stat<float, float> DamageDealtDistortion { get; private set; }
    public Stat<float, float> DamageTakenDistortion { get; private set; }
    public Stat<float, float> DazeChance { get; private set; }
    public Stat<float, float> ComboLimitDistortion { get; private set; }
    public Stat<float, float> DodgeChance { get; private set; }
    public Stat<float, float> CharacterScale { get; private set; }
}

public class Stat<TInput, TOutput> : IObservableValue<TOutput> where TInput : IEquatable<TInput> where TOutput : IEquatable<TOutput>
{
    private IObservableValue<TOutput> parentStat;
    private Func<IList<ILens<TInput>>, IObservableValue<TOutput>, TOutput> recombiner;
    private LensManager<MutableLens<TInput>, TInput> lenses = new LensManager<MutableLens<TInput>, TInput>(default(TInput));

    public Stat(Func<IList<ILens<TInput>>, IObservableValue<TOutput>, TOutput> recombiner, IObservableValue<TOutput> parentStat = null)
    {
        this.recombiner = recombiner;
        this.parentStat = parentStat;
        // Computed at construction, so readers see the base or parent value before any modifier is
        // added.
        this.Current = recombiner(lenses.Lenses, parentStat);

        if (this.parentStat != null)
        {
            // The child recomputes whenever the parent stat changes, so parent modifiers carry
            // through to it.
            this.parentStat.OnValueChanged += SetDirty;
        }
    }

    /// <summary>
    /// Creates a lens with the given value and hooks its update and finish callbacks to this stat.
    /// It then recomputes right away, so Current already includes the new modifier when the lens is
    /// returned.
    /// </summary>
    public MutableLens<TInput> RequestModifier(TInput initialValue = default(TInput))
    {
        var lens = lenses.CreateLens();
        lens.SetData(initialValue);
        lens.UpdateDelegate = Updated;
        lens.FinishDelegate = Finished;
        SetDirty();

        return lens;
    }

    private void Updated(TInput prev, MutableLens<TInput> cur)
    {
        SetDirty();
    }

    private void Finished(MutableLens<TInput> l)
    {
        // Detaches this stat's callbacks from the finished lens, then recomputes.
        l.FinishDelegate = null;
        l.UpdateDelegate = null;
        SetDirty();
    }

    /// <summary>
    /// Fires OnValueChanged only when the result changes. Value types are compared with Equals. For
    /// reference types, a change from null to non-null fires, a non-null previous value is compared
    /// with Equals, and null to null does not fire.
    /// </summary>
    private void SetDirty()
    {
        var prev = Current;
        this.Current = recombiner(lenses.Lenses, parentStat);

        if (OnValueChanged != null)
        {
            if (typeof(TOutput).IsValueType)
            {
                if (!prev.Equals(Current))
                {
                    OnValueChanged();
                }
            }
            else if (prev != null)
            {
                if (!prev.Equals(Current))
                {
                    OnValueChanged();
                }
            }
            else if (Current != null)
            {
                OnValueChanged();
            }
        }
    }

    public TOutput Current { get; private set; }

    public event Action OnValueChanged;

    /// <summary>
    /// For value types this always returns true. For reference types it returns false and the
    /// default value when Current is null.
    /// </summary>
    public bool TryGetCurrentValue(out TOutput value)
    {
        if (typeof(TOutput).IsValueType)
        {
            value = Current;
            return true;
        }
        else if (Current != null)
        {
            value = Current;
            return true;
        }

        value = default(TOutput);
        return false;
    }
}

public static class StatExtensions
{
    /// <summary>
    /// Example: parent 2 with modifiers 1.5 and 0.5 gives 2 × 0.5 × 1.5 = 1.5. The backward loop
    /// does not change the product apart from float rounding.
    /// </summary>
    public static float MultiplyByOne(IList<ILens<float>> lenses, IObservableValue<float> parentStat = null)
    {
        var result = parentStat != null ? parentStat.Current : 1.0f;
        for (int i = lenses.Count - 1; i >= 0; --i)
        {
            result *= lenses[i].Data;
        }
        return result;
    }

    /// <summary>
    /// Example: parent 0.1 with modifiers 0.2 and 0.05 gives 0.35. With no parent and no modifiers
    /// the result is 0.
    /// </summary>
    public static float AdditiveFromZero(IList<ILens<float>> lenses, IObservableValue<float> parentStat = null)
    {
        var result = parentStat != null ? parentStat.Current : 0.0f;
        for (int i = lenses.Count - 1; i >= 0; --i)
        {
            result += lenses[i].Data;
        }
        return result;
    }
}
