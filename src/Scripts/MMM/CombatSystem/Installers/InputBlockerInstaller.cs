/*
 * Exposes an input-blocking overlay through a subcontainer that instantiates the serialized prefab
 * once and gives it a sorting-order override built from layerSortOrder. A non-empty identifier
 * makes the outer binding keyed, so consumers must inject it with that id.
 */
using UnityEngine;
using Zenject;

public class InputBlockerInstaller : MonoInstaller<InputBlockerInstaller>
{
	[SerializeField]
	private string identifier;

	[SerializeField]
	private int layerSortOrder;

	[SerializeField]
	private InputBlockingOverlay prefabInputBlocker;

	public override void InstallBindings()
	{
		// Built once and handed to whichever branch runs.
		SortingLayerOverride sortingLayer = new SortingLayerOverride(layerSortOrder);

		// Null and empty identifiers both take the unkeyed branch.
		if (!string.IsNullOrEmpty(identifier))
		{
			Container.Bind<IInputBlockingOverlay>().WithId(identifier).FromSubContainerResolve().ByMethod(
				(DiContainer cont) =>
				{
					cont.Bind<IInputBlockingOverlay>().To<InputBlockingOverlay>().FromComponentInNewPrefab(prefabInputBlocker).AsSingle();
					cont.Bind<SortingLayerOverride>().FromInstance(sortingLayer);
				}
			).AsSingle();
		}
		else
		{
			Container.Bind<IInputBlockingOverlay>().FromSubContainerResolve().ByMethod(
				(DiContainer cont) =>
				{
					cont.Bind<IInputBlockingOverlay>().To<InputBlockingOverlay>().FromComponentInNewPrefab(prefabInputBlocker).AsSingle();
					cont.Bind<SortingLayerOverride>().FromInstance(sortingLayer);
				}
			).AsSingle();
		}
	}
}
