using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class ReverseMaskContainer : MonoBehaviour
{
    public class Factory
    {
        [SwitchBladeInject]
        private IInstantiator instantiator;

        public ReverseMask Create(Vector3 bottomLeft, Vector3 topRight)
        {
            var container = instantiator.InstantiatePrefabResourceForComponent<ReverseMaskContainer>("Prefabs/UI/ReverseMaskContainer");
            var mask = container.gameObject.AddComponent<ReverseMask>();
            mask.Open(container, bottomLeft, topRight);
            return mask;
        }
    }
}

public class ReverseMask : MonoBehaviour
{
    private ReverseMaskContainer container;

    public Rect ScreenRect { get; private set; }

    public void Open(ReverseMaskContainer container, Vector3 bottomLeft, Vector3 topRight)
    {
        this.container = container;
        ScreenRect = Rect.MinMaxRect(bottomLeft.x, bottomLeft.y, topRight.x, topRight.y);
    }

    public void Close()
    {
        if (container != null)
        {
            Destroy(container.gameObject);
            container = null;
        }
    }
}
