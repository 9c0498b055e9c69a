/*
 * Wires a grid cell's dependencies. Tile, cell and matcher components are found in parent objects,
 * the grid behaviour is added as a sibling, tiles come from a typed factory, and the team facade
 * is the combat system's left team.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Zenject;

public class MMMGridInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<ITile>().To<Tile>().FromComponentInParents();
        Container.Bind<Cell>().To<Cell>().FromComponentInParents(); 
        Container.Bind<GridBehaviour>().To<GridBehaviour>().FromNewComponentSibling();
        Container.Bind<IGridMovementManager>().To<GridBehaviour>().FromResolve();

        Container.Bind<CellCreationFactory>().To<CellCreationFactory>().AsSingle();

		// The CellBack prefab is loaded while bindings install. This art factory is injected only
		// into CellCreationFactory.
		Container.Bind<IArtPrefabFactory>().To<SpecificArtPrefab>().WithArguments(Resources.Load<GameObject>("Prefabs/CombatSystem/CellBack")).WhenInjectedInto<CellCreationFactory>();

		Container.Bind<ITileMatchComparison>().To<MMMTileComparison>().AsSingle();

		Container.Bind<IGridMatcher>().To<GridBehaviour>().FromFirstComponentInParents();

		Container.BindFactory<Transform, TileID, TileSettings, float, MMMTile, TileFactory>().FromFactory<TileFactory<MMMTile>>();
		Container.Bind<MMMTile.MMMTileCreationFactory>().AsSingle();

		Container.Bind<MMMTile>().FromComponentInParents();
		Container.Bind<TeamFacade>().FromResolveGetter<CombatSystem>(combatSystem => combatSystem.LeftTeamFacade);
    }
}

/// <summary>
/// Placeholder factory matching the BindFactory argument list.
/// </summary>
public class TileFactory : Factory<Transform, TileID, TileSettings, float, MMMTile>
{}
