// Stand-in for Battlehub UIControls' ItemContainer component (only the type the project's delegates name).
namespace Battlehub.UIControls
{
    public class ItemContainer : UnityEngine.MonoBehaviour
    {
    }
}
