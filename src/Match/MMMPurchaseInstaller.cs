/*
 * Binds a single promise of purchasable product info, requested for the SKU of every available
 * local purchase. Because the binding is AsSingle, the request is made once, on first resolution.
 */
using System.Linq;
using DALRARA.SwitchBlade.IAP;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;

public class MMMPurchaseInstaller: MonoInstaller<MMMPurchaseInstaller>
{
	[Inject]
	private IPurchaseInformationService purchaseInfoService;

	[Inject]
	private MMMPurchaseDatabase purchaseDatabase;

	public override void InstallBindings()
	{
		Container.Bind<IPromise<System.Collections.Generic.IList<IPurchasableProduct>>>()
			.FromMethod(cont =>
			{
				return purchaseInfoService.InfoForSkus(purchaseDatabase.AllAvailableLocalPurchaseInfos.Select(o=>o.Sku).ToList());
			})
			.AsSingle();
	}
}
