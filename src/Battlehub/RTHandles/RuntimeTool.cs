namespace Battlehub.RTHandles
{
    public enum RuntimeTool
    {
        /// <summary>
        /// Explicit values; keep them if tools are stored or compared as ints.
        /// </summary>
        None = 0,
        Move = 1,
        Rotate = 2,
        Scale = 3,
        View = 4
    }

    /// <summary>
    /// Raises when runtime transform tool is changed.
    /// </summary>
    public delegate void RuntimeToolChanged();
}
