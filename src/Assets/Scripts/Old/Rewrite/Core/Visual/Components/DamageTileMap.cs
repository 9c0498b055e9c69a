/*
 * Caches a tile sprite per damage type, loading it from Resources on first request.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageTileMap:MonoBehaviour {
    Dictionary<DamageType,Sprite> sprites = new Dictionary<DamageType, Sprite>();

    public Sprite GetTileSprite(DamageType fromType){
        if (!sprites.ContainsKey (fromType)) {
            Sprite toReceive = null;
            switch (fromType) {
            case DamageType.Blue:
                toReceive = Resources.Load<Sprite> ("Sprites/TileBlue");
                break;
            case DamageType.Red:
                toReceive = Resources.Load<Sprite> ("Sprites/TileRed");
                break;
            case DamageType.Green:
                toReceive = Resources.Load<Sprite> ("Sprites/TileGreen");
                break;
            case DamageType.Purple:
                toReceive = Resources.Load<Sprite> ("Sprites/TilePurple");
                break;
            }
            // Unlisted types and missing resources cache null, so later calls return null without
            // loading again.
            sprites.Add (fromType, toReceive);
        }
        return sprites [fromType];
    }
}
