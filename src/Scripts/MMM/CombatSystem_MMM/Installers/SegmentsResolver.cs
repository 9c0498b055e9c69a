/*
 * Construction settles the deferred with the service's Clean result.
 */
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;

public class SegmentsResolver
{
	public SegmentsResolver(DDNAInformationService s, Deferred<DDNAUserInformationPayload> deferred)
	{
		deferred.ResolveOrRejectWith(s.Clean());
	}
}
