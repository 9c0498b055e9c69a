using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Quick Play/Environment Pool")]
public class CombatEnvironmentPoolScriptable : ScriptableObject {
    [SerializeField]
    private List<EnvironmentScriptable> environments = new List<EnvironmentScriptable>();

    public IList<EnvironmentScriptable> Environments {
        get { return environments; }
    }
}
