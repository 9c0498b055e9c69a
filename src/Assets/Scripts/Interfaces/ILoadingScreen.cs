/*
 * A loading screen shown through lenses, with flags for its displaying and offscreen states.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public interface ILoadingScreen
{
    ILens CreateLens();

    bool IsDisplayingLoadScreen { get; }
    bool IsOffscreen { get; }
}
