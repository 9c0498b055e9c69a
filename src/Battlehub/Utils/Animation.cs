namespace Battlehub.Utils
{
    /// <summary>
    /// AnimationCallback delegate
    /// </summary>
    /// <typeparam name="TObj">TObj</typeparam>
    /// <typeparam name="TValue">TValue</typeparam>
    /// <param name="obj">TObj</param>
    /// <param name="value">TValue</param>
    /// <param name="t">tween value</param>
    /// <param name="completed">was completed</param>
    public delegate void AnimationCallback<TObj, TValue>(TObj obj, TValue value, float t, bool completed);
}
