/*
 * Gives read-only access to a character system's Direction, its only member, so callers can query
 * it without depending on the concrete implementation.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.CoroutineManagement;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public interface ICharacterSystemInfo
{
    Direction Direction { get; }
}
