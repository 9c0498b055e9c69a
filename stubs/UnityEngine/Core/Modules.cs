// Stand-in for the UnityEngine modules the game imports without naming a type from them: one type of each, without behaviour.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserScope
    {
        Global
    }
}
