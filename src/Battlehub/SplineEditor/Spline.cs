namespace Battlehub.SplineEditor
{
    /// <summary>
    /// Extend action.
    /// </summary>
    public enum ExtendAction
    {
        /// <summary>
        /// Append is zero and so the default extend action.
        /// </summary>
        Append,
        Prepend,
        Insert
    }
}
