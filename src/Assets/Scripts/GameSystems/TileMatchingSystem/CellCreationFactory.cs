/*
 * Builds a grid cell: an empty GameObject under the given parent with an injected Cell component
 * set up for its coordinate, spacing and interactability. Only interactable cells also get back
 * art from the art factory, placed on the cell and scaled to the spacing.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Zenject;

//This is to create an instance of a cell at a coordinate
public class CellCreationFactory : IFactory<Transform, GridCoordinate, float, bool, Cell>
{
    [SwitchBladeInject]
    private IInstantiator instantiator;
    [SwitchBladeInject]
    private IArtPrefabFactory cellBackArtFactory;

    public Cell Create(Transform parent, GridCoordinate cellLocation, float spacing, bool interactable)
    {
        var go = instantiator.CreateEmptyGameObject("Col " + cellLocation.x + " Cell");
        // Passing true keeps the new object's world position when it is re-parented.
        go.transform.SetParent(parent, true);
        var cell = instantiator.InstantiateComponent<Cell>(go);
        cell.SetupCell(cellLocation, spacing, interactable);
        if (interactable)
        {
            var art = cellBackArtFactory.Create(go.transform);
            art.transform.position = go.transform.position;
            art.transform.localScale = new Vector2(spacing, spacing);
        }
        return cell;
    }
}
