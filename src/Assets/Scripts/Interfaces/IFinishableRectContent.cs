using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

/// <summary>
/// An Interface that is token when some RectTransform component on the gameObject would like to respond to a Finish() message,
/// not the component's Destroy() call, but something more significant like, why yes, I do support animating myself away, and to do so I would like a moment of warning.
/// </summary>
public interface IFinishableRectContent
{
    RectTransform RectContents { get; }

    /// <summary>
    /// Returns void, so callers cannot wait on the animation through this interface.
    /// </summary>
    void Finish();
}
