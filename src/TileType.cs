/// <summary>
/// Tile kinds of the level generator. Each value is the character code of the tile in a room
/// layout, so Tile converts between the two with a cast. The codes of BLOCK and START_END are
/// inferred; UNDEFINED is the char Room.GetTile returns outside the grid.
/// </summary>
public enum TileType
{
    UNDEFINED = '_',
    BACKGROUND = '0',
    BRICK = '1',
    BLOCK = '4',
    START_END = '9'
}
