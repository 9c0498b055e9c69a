/*
 * On initialization, replaces every match of Pattern in the TextSource asset's text with the
 * localized string named by that match's "id" and "category" groups, then shows the result in
 * Text.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.LocalizationTools;

public class LocalizedRegexMatchedText : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    public LocalizationService LocalizationService;

    public TextMeshProUGUI Text;
    public TextAsset TextSource;
    [TextArea]
    [Tooltip("A regular expression containing one capture group named 'category' and a second capture group named 'id'")]
    public string Pattern;

    protected override void Initialized()
    {
        var source = TextSource.text;
        var result = Regex.Replace(source, Pattern, Replace);
        Text.text = result;
    }

    private string Replace(Match match)
    {
        // The id is passed exactly as matched, without the lower-casing that MMMLocalizationHelper
        // applies.
        return LocalizationService.GetLocalizedString(match.Groups["id"].Value, match.Groups["category"].Value);
    }
}
