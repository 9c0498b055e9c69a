using DALRARA.SwitchBlade;
using TMPro;
using UnityEngine;

public class ClashUIHealthNumberManager : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject] MMMLocalizationHelper localizationHelper;

    public float numberLifetime = 1f;
    public float numberDrift = 1f;

    public void CreateHealthNumber(int amount, float multiplier, Vector3 position, float size, Color colour, Direction direction)
    {
        string text = amount > 0 ? "+" + amount : amount.ToString();
        Vector3 drift = new Vector3(direction == Direction.Left ? -numberDrift : numberDrift, numberDrift, 0);
        ShowText(text, position + drift, size * Mathf.Max(1f, multiplier), colour);
    }

    public void DisplayStatus(string statusLocalizedId, CharacterController character, float size = 1f)
    {
        DisplayStatus(statusLocalizedId, character, size, Color.white);
    }

    public void DisplayStatus(string statusLocalizedId, CharacterController character, float size, Color colour)
    {
        Initialize();
        string text = localizationHelper != null ? localizationHelper.GetLocalizedString(statusLocalizedId, LocalizedTextCategory.content.ToString()) : statusLocalizedId;
        Vector3 position = character.characterSpineAnimation != null ? character.characterSpineAnimation.transform.position : character.transform.position;
        ShowText(text, position, size, colour);
    }

    void ShowText(string text, Vector3 position, float size, Color colour)
    {
        var number = new GameObject("HealthNumber");
        number.transform.SetParent(transform);
        number.transform.position = position;
        number.transform.localScale = new Vector3(size, size, size);
        var label = number.AddComponent<TextMeshProUGUI>();
        label.text = text;
        label.color = colour;
        Destroy(number, numberLifetime);
    }
}
