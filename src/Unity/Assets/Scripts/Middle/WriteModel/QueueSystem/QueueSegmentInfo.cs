/// <summary>
/// Immutable settings carried by a queue segment: whether it can be interrupted, whether it is a
/// checkpoint, whether it is disposable, and an integer priority. All are fixed in the constructor
/// and exposed through read-only properties.
/// </summary>
public struct QueueSegmentInfo
{
    private readonly bool interruptable;
    private readonly bool checkPoint;
    private readonly bool disposable;
    private readonly int   priority;

    public QueueSegmentInfo(bool interruptable, bool checkPoint, bool disposable, int priority)
    {
        this.interruptable = interruptable;
        this.checkPoint    = checkPoint;
        this.disposable    = disposable;
        this.priority      = priority;
    }

    public bool Interruptable
    {
        get
        {
            return interruptable;
        }
    }

    public bool CheckPoint
    {
        get
        {
            return checkPoint;
        }
    }

    public bool Disposable
    {
        get
        {
            return this.disposable;
        }
    }

    public int Priority
    {
        get
        {
            return this.priority;
        }
    }
}
