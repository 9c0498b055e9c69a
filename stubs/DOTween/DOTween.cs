// Stand-in for DOTween's namespaces, which the game imports without naming a type from them: one type of each, without behaviour.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}

namespace DG.Tweening.Core
{
    public class DOTweenSettings
    {
    }
}
