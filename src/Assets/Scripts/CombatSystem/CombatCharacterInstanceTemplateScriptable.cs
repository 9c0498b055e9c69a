using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Combat/Character Instance Template")]
public class CombatCharacterInstanceTemplateScriptable : ScriptableObject, ICombatInstanceTemplate
{
    [SerializeField]
    private CharacterBaseScriptable characterBase;

    [SerializeField]
    private Archetype archetype = new Archetype();

    [SerializeField]
    private ColourPreference colourPreference = new ColourPreference();

    [SerializeField]
    private MatchAI matchAI = new MatchAI();

    [SerializeField]
    private MayhemAI mayhemAI = new MayhemAI();

    [SerializeField]
    private List<WeaponBaseScriptable> weaponLoadout = new List<WeaponBaseScriptable>();

    public ICharacterBase CharacterBase
    {
        get { return characterBase; }
    }

    public ICharacterArchetype CharacterArchtype
    {
        get { return archetype; }
    }

    public ICharacterColourPreference CharacterColourPreference
    {
        get { return colourPreference; }
    }

    public ICombatMatchAI CombatMatchAI
    {
        get { return matchAI; }
    }

    public ICharacterMayhemAI CharacterMayhemAI
    {
        get { return mayhemAI; }
    }

    public IList<IWeaponBase> WeaponLoadout
    {
        get { return weaponLoadout.ConvertAll(weapon => (IWeaponBase)weapon); }
    }

    [Serializable]
    public class Archetype : ICharacterArchetype
    {
        public int characterStarTierOffset;
        public int characterLevelOffset;
        public int weaponStarTierOffset;
        public int weaponLevelOffset;

        public int CharacterStarTierOffset { get { return characterStarTierOffset; } }
        public int CharacterLevelOffset { get { return characterLevelOffset; } }
        public int WeaponStarTierOffset { get { return weaponStarTierOffset; } }
        public int WeaponLevelOffset { get { return weaponLevelOffset; } }
    }

    [Serializable]
    public class ColourPreference : ICharacterColourPreference
    {
        private static readonly DamageType[] boardColours = { DamageType.Red, DamageType.Purple, DamageType.Green, DamageType.Blue };

        public List<TileColourPreference> preferences = new List<TileColourPreference>();

        public IEnumerable<TileColourPreference> TileColourPreferences
        {
            get { return preferences; }
        }

        public DamageType ChooseRandomTile()
        {
            float total = 0f;
            foreach (TileColourPreference preference in preferences)
            {
                total += Mathf.Max(0f, preference.Weight);
            }
            if (total <= 0f)
            {
                return boardColours[UnityEngine.Random.Range(0, boardColours.Length)];
            }

            float roll = UnityEngine.Random.Range(0f, total);
            foreach (TileColourPreference preference in preferences)
            {
                roll -= Mathf.Max(0f, preference.Weight);
                if (roll < 0f)
                {
                    return preference.Colour;
                }
            }
            return preferences.FindLast(preference => preference.Weight > 0f).Colour;
        }
    }

    [Serializable]
    public class MatchAI : ICombatMatchAI
    {
        public int minMatchesPerRound = 1;
        public int maxMatchesPerRound = 2;
        public int minTilePerMatch = 3;
        public int maxTilePerMatch = 4;

        public int MinMatchesPerRound { get { return minMatchesPerRound; } }
        public int MaxMatchesPerRound { get { return maxMatchesPerRound; } }
        public int MinTilePerMatch { get { return minTilePerMatch; } }
        public int MaxTilePerMatch { get { return maxTilePerMatch; } }
    }

    [Serializable]
    public class MayhemAI : ICharacterMayhemAI
    {
        public bool startsInMayhemMode;
        public int mayhemPointsPerTurn;
        public MatchAI mayhemMatchAI = new MatchAI();
        public ColourPreference mayhemColourPreferenceOverride = new ColourPreference();

        public bool StartsInMayhemMode { get { return startsInMayhemMode; } }
        public int MayhemPointsPerTurn { get { return mayhemPointsPerTurn; } }
        public ICombatMatchAI MayhemMatchAI { get { return mayhemMatchAI; } }

        public ICharacterColourPreference MayhemColourPreferenceOverride
        {
            get
            {
                if (mayhemColourPreferenceOverride == null || mayhemColourPreferenceOverride.preferences.Count == 0)
                {
                    return null;
                }
                return mayhemColourPreferenceOverride;
            }
        }
    }
}
