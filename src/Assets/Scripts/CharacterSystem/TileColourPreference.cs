using System;

[Serializable]
public class TileColourPreference
{
    public DamageType Colour;
    public float Weight;
}
