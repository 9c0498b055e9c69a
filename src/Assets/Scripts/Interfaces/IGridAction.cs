/*
 * Grid edits alongside access to the underlying IGridManipulation. It removes tiles by owning
 * character, tile ID or tag, replaces one cell, and initializes or populates the grid from a
 * pattern.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public interface IGridAction
{
    IGridManipulation GridManipulation { get; }

    void RemoveAllTilesOfCharacter(CharacterController character);
    void RemoveAllTilesOType(TileID id);
    void RemoveAllTilesWithTag(TileTags tileTag);
    void ReplaceTile(MMMTileData tileData, GridCoordinate coord);
    void InitializeGrid(MMMTilePattern tilePattern);
    void PopulateGrid(MMMTilePattern tilePattern);
}
