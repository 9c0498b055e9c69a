/*
 * Maps a damage type to one of five serialized icon sprites. Neutral gets the neutral icon, and so
 * does any value outside the four coloured cases, so a caller always receives one of the
 * configured sprites.
 */
using UnityEngine;

public class CombatColourIconMapper : MonoBehaviour, ICombatColourIconMapper
{
    [SerializeField] Sprite RedIcon;
    [SerializeField] Sprite PurpleIcon;
    [SerializeField] Sprite GreenIcon;
    [SerializeField] Sprite BlueIcon;
    [SerializeField] Sprite NeutralIcon;

    public Sprite GetIconForDamageType(DamageType damageType)
    {
        switch (damageType)
        {
            case DamageType.Blue:
                return BlueIcon;
            case DamageType.Green:
                return GreenIcon;
            case DamageType.Purple:
                return PurpleIcon;
            case DamageType.Red:
                return RedIcon;
            case DamageType.Neutral:
                return NeutralIcon;
            default:
                    return NeutralIcon;
        }
    }
}
