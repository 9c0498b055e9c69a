using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Quick Play/Character Pool")]
public class CombatCharacterInstancePoolScriptable : ScriptableObject {

    [SerializeField]
    private List<CombatCharacterInstanceTemplateScriptable> characters = new List<CombatCharacterInstanceTemplateScriptable>();

    public IList<CombatCharacterInstanceTemplateScriptable> Characters {
        get { return characters; }
    }
}
