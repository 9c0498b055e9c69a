/*
 * Observable mayhem points and state, a points cap, and a way to add points.
 */
using DALRARA.SwitchBlade.Util;

public interface IMayhemSystemInformation
{
    IObservableValue<float> GetMayhemPoints();
    IObservableValue<MayhemSystemState> GetMayhemState();
    float MaxMayhemPoints { get; }
    void AddPoints(float points);
}
