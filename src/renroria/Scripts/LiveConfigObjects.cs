/*
 * Live-ops data types: a tag condition checked by DDNAUserInformationPayload.MeetsConditions, and
 * a decision-point asset with an id and a priority.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LiveDataConditional
{
    public List<string> HasAllTags;
}

[CreateAssetMenu(menuName = "Live Ops/DDNA Modal Decision Point")]
public class DDNAModalDecisionPoint : ScriptableObject
{
    public string DecisionPointId;
    public int Priority;
}
