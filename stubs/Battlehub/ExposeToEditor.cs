// Stand-in for Battlehub Runtime Editor's ExposeToEditor component (only the type the project's delegates name).
namespace Battlehub.RTEditor
{
    public class ExposeToEditor : UnityEngine.MonoBehaviour
    {
    }
}
