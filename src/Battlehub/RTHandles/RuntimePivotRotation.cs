namespace Battlehub.RTHandles
{
    public enum RuntimePivotRotation
    {
        /// <summary>
        /// Local is zero and so the default pivot rotation.
        /// </summary>
        Local,
        Global
    }

    /// <summary>
    /// Notifies when runtime pivot rotation changed
    /// </summary>
    public delegate void RuntimePivotRotationChanged();
}
