/*
 * MonoBehaviour with empty Start and Update, so it does nothing at runtime.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Debugging;
using DALRARA.SwitchBlade.Serializable.Validation;
using UnityEngine;

public class MMMDialogNodeViewController : MonoBehaviour
{
  void Start () {
		
	 }

  void Update () {
		
	 }
}
