/*
 * Placeholder factory making an MMMTile under a transform from creation information.
 */
using Zenject;

public class MMMTileFactory : Zenject.Factory<UnityEngine.Transform, MMMTileCreationInformation, MMMTile> {}
