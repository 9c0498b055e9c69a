/*
 * When dispatched, activates one randomly chosen object from Objects and remembers it. With
 * preventPrevious set, the object activated last time is left out of the draw.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionActivateRandomGameObject : SwitchBladeInitializableBehaviour, IActionResponder {

    public List<GameObject> Objects;
    public bool preventPrevious;
    GameObject previous;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        if (Objects.Count > 0) {
            List<GameObject> list = new List<GameObject>();
            if(this.preventPrevious && previous != null) {
                foreach(var obj in Objects) {
                    if(obj != this.previous) {
                        list.Add(obj);
                    }
                }
            }
            else {
                list.AddRange(Objects);
            }

            // Falls back to the full list when exclusion leaves nothing, for example when Objects
            // holds only the previous object.
            if(list.Count == 0) {
                list.AddRange(Objects);
            }

            int index = UnityEngine.Random.Range(0, list.Count);

            // A null pick activates nothing and leaves previous unchanged.
            if(list[index] != null) {
                list[index].SetActive(true);
                this.previous = list[index];
            }
        }
	}
}
