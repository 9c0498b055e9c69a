namespace Battlehub.SplineEditor
{
    /// <summary>
    /// Invokes when control point was changed
    /// </summary>
    public delegate void ControlPointChanged(int pointIndex);
}
