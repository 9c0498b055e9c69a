/*
 * Notifies every injected responder in list order once, from Unity's Start.
 */
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade;

public class OnStartDispatcher : MonoBehaviour
{
    [SwitchBladeInject]
    private List<IActionResponder> responders;

    void Start()
    {
        for (int i = 0; i < responders.Count; i++)
        {
            responders[i].DispatchEvent();
        }
    }
}
