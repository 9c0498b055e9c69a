/*
 * Asset defining a starting inventory: characters, crystals and two currency amounts.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Inventory/Starting Profile")]
public class StartingProfileScriptable : ScriptableObject
{
    [SerializeField]
    private List<CharacterBaseTierLevel> characters;

    [SerializeField]
    private List<CrystalBaseScriptable> crystals;

    [SerializeField]
    private int basicCurrency;

    [SerializeField]
    private int premiumCurrency;
    
    /// <summary>
    /// Builds a new list on each access, adding each serialized entry as its interface type.
    /// Callers can modify the returned list without touching the asset. Every read allocates a new
    /// list.
    /// </summary>
    public IList<ICharacterBaseTierLevel> Characters
    {
        get 
        {
            List<ICharacterBaseTierLevel> result = new List<ICharacterBaseTierLevel>();

            foreach (var item in characters)
            {
                result.Add(item);
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the serialized list directly, so unlike Characters, changes made by callers reach
    /// the asset.
    /// </summary>
    public IList<CrystalBaseScriptable> Crystals
    {
        get { return crystals; }
    }

    public int BasicCurrency
    {
        get { return basicCurrency; }
    }

    public int PremiumCurrency
    {
        get { return premiumCurrency; }
    }
}
