/*
 * Unity asset, made from the editor's asset menu, holding a plain list of string IDs.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "GameConstants/Localized Tips")]
public class LocalizedTipsScriptable : ScriptableObject
{
    public List<string> LocalizedIDs;
}
