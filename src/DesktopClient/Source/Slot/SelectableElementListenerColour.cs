/*
 * Tints an Image to match the element its provider currently references. Characters and crystals
 * get the tier colour for their StarRating, weapons get the colour of their damage type, and an
 * empty slot is black, hidden when HideWhenEmpty is set. It listens to the provider's element
 * updates and, when present, the selection button's equip-state changes. On either event it
 * re-applies the tint using the latest cached value of each.
 */
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade;

public class SelectableElementListenerColour : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    ISelectableElementProvider elementProvider;
    [SwitchBladeInject]
    GameConstantsScriptable gameConstants;
    [SwitchBladeInjectOptional]
    SelectionButton selectionButton;

    public Image Image;
    public bool HideWhenEmpty;

    ISelectableElement cachedElement;

    [SerializeField]
    float additionalDarken;
    /// <summary>
    /// Starts at 1, meaning no darkening, until the selection button reports an equip state.
    /// </summary>
    float cachedDarken = 1f;

    protected override void Initialized()
    {
        if (isActiveAndEnabled) { InitializedThenEnabled(); }
    }

    protected override void InitializedThenEnabled()
    {
        elementProvider.OnElementUpdate += SetColor;
        cachedElement = elementProvider.ReferenceElement;

        if (selectionButton != null)
        {
            selectionButton.OnEquipStateChange += SetDarken;
        }

        Configure(cachedElement, cachedDarken);
    }

    private void OnDisable()
    {
        elementProvider.OnElementUpdate -= SetColor;

        if (selectionButton != null)
        {
            selectionButton.OnEquipStateChange -= SetDarken;
        }
    }

    private void SetDarken(float toValue)
    {
        cachedDarken = toValue;
        Configure(cachedElement, cachedDarken);
    }

    private void SetColor(ISelectableElement element)
    {
        cachedElement = element;
        Configure(cachedElement, cachedDarken);
    }

    private void Configure(ISelectableElement element, float darken)
    {
        float alpha = 1f;
        Color c = Color.black;

        if (element == null)
        {
            if (HideWhenEmpty)
            {
                alpha = 0f;
            }
        }
        else
        {
			if(element.GetType() == typeof(SelectableCharacterWrapper))
			{
				c = GetTierColor();
			}
			
			if(element.GetType() == typeof(SelectableCrystalWrapper))
			{
				c = GetTierColor();
			}
			
			if(element.GetType() == typeof(SelectableWeaponWrapper))
			{
				c = GetDamageColor(((SelectableWeaponWrapper)element).DamageType);
			}            
        }
        // Each colour channel is scaled by darken and by 1 − additionalDarken, so darken 0.5 with
        // additionalDarken 0.2 turns a channel of 1 into 0.4. Alpha is not scaled.
        float additional = 1f - additionalDarken;
        c = new Color(c.r * darken * additional, c.g * darken * additional, c.b * darken * additional, alpha);
        Image.color = c;
    }

    /// <summary>
    /// Reads the cached element, which is what Configure always receives. Crystals, whose
    /// StarRating is fixed at 1, therefore always get the tier-1 colour.
    /// </summary>
    private Color GetTierColor()
    {
        return gameConstants.ColourTable.GetTierColour(cachedElement.StarRating);
    }

    private Color GetDamageColor(DamageType fromType)
    {
        return gameConstants.ColourTable.GetDamageColour(fromType);
    }
}
