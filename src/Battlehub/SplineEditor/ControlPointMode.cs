namespace Battlehub.SplineEditor
{
    /// <summary>
    /// Control point mode
    /// </summary>
    public enum ControlPointMode
    {
        /// <summary>
        /// Free is zero, the default for an unset field of this type.
        /// </summary>
        Free,
        Aligned,
        Mirrored
    }
}
