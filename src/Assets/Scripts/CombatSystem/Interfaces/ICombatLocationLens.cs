/*
 * A destructible lens with a priority and an observable location. UpdateTargetLocation takes a new
 * target location together with a priority.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public interface ICombatLocationLens : IDestructibleLens
{
    int Priority { get; }
        
    IObservableValue<CombatLocation> ObservableLocation { get; }

    void UpdateTargetLocation(CharacterSystemLocation location, int priority);       
}
