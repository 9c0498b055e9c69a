/*
 * Dispatches every dispatcher in a list with one shared wrapper; a null list does nothing and null
 * entries are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public static class BaseDispatcherExtensions {

    public static void Dispatch(this IList<BaseDispatcher> list, ISwitchBladeWrapper wrapper = null) {
        if (list == null) return;

        for (int i = 0; i < list.Count; i++) {
            if (list[i] != null) {
                list[i].Dispatch(wrapper);
            }
        }
    }
}
