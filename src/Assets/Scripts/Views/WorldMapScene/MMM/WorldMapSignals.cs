/*
 * Declares the world map's Zenject signals: node selected with its deselection deferred, node
 * completed, zone transition-in finished, and next zone unlocked.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

public class NodeSelectedSignal : Signal<MMMNodeView, Deferred<NodeDeselectionReason>, NodeSelectedSignal>
{ }

public class NodeCompletedSignal : Signal<MMMMapNode, NodeCompletedSignal>
{ }

public class ZoneTransitionInFinishedSignal : Signal<MMMMapZone, ZoneTransitionInFinishedSignal>
{ }

public class NextZoneUnlockedSignal : Signal<NextZoneUnlockedSignal>
{ }
