/*
 * Gives read access to a galaxy's zones and nodes by ID, including stepping to the zone before or
 * after a given one.
 */
using System.Collections.Generic;

public interface IWorldMapStructureProvider
{
	string GalaxyId { get; }

	IList<MMMMapZone> Zones { get; }

	MMMMapZone GetZone(string zoneId);

    MMMMapNode GetNode(string zoneId, string nodeId);

    MMMMapZone GetPreviousZone(string zoneId);

    MMMMapZone GetNextZone(string zoneId);
}
