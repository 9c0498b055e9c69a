/*
 * Shows a pointing finger over the listed grid cells while the component is enabled. OnEnable
 * turns each grid coordinate into the screen position of that cell's center and creates a finger
 * through the injected factory, ending any earlier finger first. OnDisable ends the current
 * finger.
 */
using UnityEngine;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using System.Linq;

public class GridPointyFingerConfig : SwitchBladeInitializableBehaviour {
    [SwitchBladeInject]IGridInfo gridInfo;
    PointyFinger myPointyFinger;
    [SwitchBladeInject]PointyFinger.Factory pointyFingerFactory;

    [SerializeField]List<GridCoordinate> PointyFingerGridCoords = new List<GridCoordinate>();
    [SerializeField]bool Loop = true;

    protected override void OnEnable() {
        base.OnEnable();
        var pointyFingerScreenCoords = ConvertToScreenCoordinates(PointyFingerGridCoords);
        if(myPointyFinger != null) {
            myPointyFinger.EndPointyFinger();
            myPointyFinger = null;
        }
        myPointyFinger = pointyFingerFactory.Create(pointyFingerScreenCoords, Loop);
    }

    /// <summary>
    /// Keeps list order, so the finger's points follow the order in which the coordinates were
    /// entered.
    /// </summary>
    private Vector3[] ConvertToScreenCoordinates(List<GridCoordinate> pointyFingerGridCoords) {
        return pointyFingerGridCoords.Select(x => gridInfo.GetCellScreenLocation(x, CellScreenPositionLocation.Center)).ToArray();
    }

    public void OnDisable() {
        if(myPointyFinger != null) {
            myPointyFinger.EndPointyFinger();
            myPointyFinger = null;
        }
    }
}
