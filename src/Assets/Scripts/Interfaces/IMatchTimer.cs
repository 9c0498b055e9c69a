/*
 * A match timer with observable normalized time left, jumps to a set time, normalized time
 * additions reported by an event, and lens-based stopping.
 */
using System;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public interface IMatchTimer
{
    ObservableStruct<float> TimeLeftNormalized { get; }
    event Action<float> OnTimerIncreasedBy;

    bool TimerActive { get; }

    void JumpToTime(float time);

    Lens RequestStopTimerLens();

    void AddTimeNormalized(float time);
}
