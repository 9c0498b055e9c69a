using UnityEngine;
using Zenject;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class TileFactory<TTile> : IFactory<Transform, TileID, TileSettings, float, TTile> where TTile : Tile
    {
        [SwitchBladeInject]
        private IInstantiator instantiator;

        public TTile Create(Transform parent, TileID tileID, TileSettings tileSettings, float size)
        {
            var go = instantiator.CreateEmptyGameObject("Tile " + (tileID != null ? tileID.ID : "?"));
            go.transform.SetParent(parent, false);
            var tile = instantiator.InstantiateComponent<TTile>(go);
            tile.Setup(tileID, tileSettings, size);
            return tile;
        }
    }
}
