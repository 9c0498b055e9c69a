/*
 * Shows a reverse mask over a rectangle of grid cells while enabled. On enable it converts the
 * bottom-left and top-right cells to screen corners and creates a mask from them; on disable it
 * closes that mask.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade;
using UnityEngine;

public class ReverseMaskConfig : MonoBehaviour {

    [SerializeField]
    GridCoordinate bottomLeftGrid;
    [SerializeField]
    GridCoordinate topRightGrid;

    [SwitchBladeInject]
    IGridInfo gridInfo;

    [SwitchBladeInject]
    ReverseMaskContainer.Factory reverseMaskFactory;
    ReverseMask reverseMask;

    public void OnEnable() {
        Vector3 bottomLeft = gridInfo.GetCellScreenLocation(this.bottomLeftGrid, CellScreenPositionLocation.BottomLeft);
        Vector3 topRight = gridInfo.GetCellScreenLocation(this.topRightGrid, CellScreenPositionLocation.TopRight);
        this.reverseMask = reverseMaskFactory.Create(bottomLeft, topRight);
    }

    public void OnDisable() {
        this.reverseMask.Close();
    }
}
