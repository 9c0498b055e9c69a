/// <summary>
/// Accepts a tween amount t to apply to some value.
/// </summary>
public interface ITweenableValue {
    void SetTweenAmount(float t);
}
