// Stand-in for UnityEngine.ThreadPriority (the background loading priority values).
namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }
}
