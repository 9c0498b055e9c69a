/*
 * On initialization, looks up localizedID in the inspector-chosen category, which is passed as the
 * enum member's name, optionally upper-cases the result and writes it to the TextMeshPro label.
 */
using DALRARA.SwitchBlade;
using TMPro;
using UnityEngine;

public class LocalizedText : SwitchBladeInitializableBehaviour 
{

    [SerializeField]
	private TextMeshProUGUI text;

    [SerializeField]
    private LocalizedTextCategory category;

    [SerializeField]
    private string localizedID;

    [SerializeField]
    private bool toUpper;

    [SwitchBladeInject]
    public MMMLocalizationHelper localizationHelper;

    protected override void Initialized()
    {
        string result = localizationHelper.GetLocalizedString(localizedID, category.ToString());
        if (toUpper)
        {
            result = result.ToUpper();
        }

        text.text = result;
    }
}
