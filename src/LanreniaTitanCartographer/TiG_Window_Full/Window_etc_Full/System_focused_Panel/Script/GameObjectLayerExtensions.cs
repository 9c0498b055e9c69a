using UnityEngine;

public static class GameObjectLayerExtensions
{
    public static void SetLayer(this GameObject o, int layer, bool includeChildren)
    {
        o.layer = layer;
        if (includeChildren)
        {
            foreach (Transform child in o.transform)
            {
                child.gameObject.SetLayer(layer, true);
            }
        }
    }
}
