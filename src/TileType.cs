/// <summary>
/// What a house cell holds; HouseGenerator picks the objects prefab by it.
/// </summary>
public enum TileType
{
    ENTRANCE,
    BEDROOM,
    FILLER
}
