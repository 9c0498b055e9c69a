/*
 * Tints an Image with the current star tier's colour, and darkens it by a value from the optional
 * selection button. The tier and the darken factor are cached, so either event recolours using the
 * latest value of the other. Subscriptions are made once the component is initialized while
 * enabled, and removed in OnDisable.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;


public class StarTierListenerColour : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private IStarTierProvider tierProvider;
    [SwitchBladeInject]
    private GameConstantsScriptable gameConstants;
    [SwitchBladeInjectOptional]
    private SelectionButton selectionButton;

    public Image Image;

    public bool HideWhenEmpty;

    private int cachedTier;
    /// <summary>
    /// Starts at 1, so there is no darkening until the selection button reports a value.
    /// </summary>
    private float cachedDarken = 1f;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        tierProvider.OnTierUpdate += SetTier;
        cachedTier = tierProvider.Current;

        if (selectionButton != null)
        {
            selectionButton.OnEquipStateChange += SetDarken;
        }

        SetupWithColourAndDarken(cachedTier, cachedDarken);
    }

    private void OnDisable()
    {
        tierProvider.OnTierUpdate -= SetTier;

        if (selectionButton != null)
        {
            selectionButton.OnEquipStateChange -= SetDarken;
        }
    }

    private void SetDarken(float toValue)
    {
        cachedDarken = toValue;
        SetupWithColourAndDarken(cachedTier, cachedDarken);
    }

    private void SetTier(int withNumber)
    {
        cachedTier = withNumber;
        SetupWithColourAndDarken(cachedTier, cachedDarken);
    }

    /// <summary>
    /// A tier above zero uses the table colour at full alpha. Otherwise the colour is black, with
    /// alpha 0 if HideWhenEmpty is set. The table colour's own alpha is discarded. For example, a
    /// tier colour of (1, 0.5, 0) with darken 0.5 gives (0.5, 0.25, 0, 1).
    /// </summary>
    private void SetupWithColourAndDarken(int withNumber, float darken)
    {
        float toSetAlpha = 1f;

        Color toSet = Color.black;

        if (withNumber > 0)
        {
            toSet = gameConstants.ColourTable.GetTierColour(withNumber);
        }
        else if (HideWhenEmpty)
        {
            toSetAlpha = 0f;
        }

        toSet = new Color(toSet.r * darken, toSet.g * darken, toSet.b * darken, toSetAlpha);

        Image.color = toSet;
    }
}
