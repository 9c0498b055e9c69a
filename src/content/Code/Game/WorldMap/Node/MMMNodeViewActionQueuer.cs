/*
 * MonoBehaviour that receives a WorldMapSequenceQueue by injection and declares no other members.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.TweenActions;
using DALRARA.SwitchBlade.WorldMap;
using UnityEngine;
using UnityEngine.Rendering;

public class MMMNodeViewActionQueuer : MonoBehaviour {
  [SwitchBladeInject]
  private WorldMapSequenceQueue sequenceQueue;
}
