/*
 * Builds a square grid of room tiles as children of this object when it starts. GenerateHouse
 * picks an entrance cell on the first row and a bedroom cell at least two cells away, then passes
 * every cell to one of three placement methods. Each placement method works out the cell's world
 * centre, picks a tile prefab and rotation from how many border sides the cell touches, and asks
 * GetTileObjectsPrefab for an optional furnishing placed with the same position and rotation.
 */
using UnityEngine;

public class HouseGenerator : MonoBehaviour
{
    /// <summary>
    /// Number of cells per side; the grid is GridSize by GridSize.
    /// </summary>
    public int GridSize = 10;
    /// <summary>
    /// World length of one cell edge before this object's scale is applied.
    /// </summary>
    public float TileSize = 5.0f;

    public GameObject OneDoorTile;
    public GameObject TwoDoorsTile;
    public GameObject ThreeDoorsTile;
    public GameObject ForDoorsTile;

    /// <summary>
    /// Furnishing pools are picked from at random by tile type and door count; an empty pool leaves
    /// the tile bare.
    /// </summary>
    public GameObject[] ThreeDoorsEntranceObjects;
    public GameObject[] ForDoorsEntranceObjects;

    public GameObject[] OneDoorsBedroomObjects;

    public GameObject[] TwoDoorsFillerObjects;
    public GameObject[] ThreeDoorsFillerObjects;
    public GameObject[] ForDoorsFillerObjects;

    void Start()
    {
        GenerateHouse();
    }

    public void GenerateHouse()
    {
        // The entrance always sits on row z = 0 at a random column; Random.Range with ints
        // excludes the upper bound, so columns run from 0 to GridSize - 1.
        Vector2 startPos = new Vector2(Random.Range(0, GridSize), 0);
        Vector2 endPos;
        // Rerolls until the bedroom is at least two cells from the entrance, so the two never
        // share a cell; for start (3,0), end (4,1) is about 1.41 away and rerolled, while (5,0) is
        // exactly 2 away and kept.
        do
        {
            endPos = new Vector2(Random.Range(0, GridSize), Random.Range(0, GridSize));
        } while (Vector2.Distance(startPos, endPos) < 2);

        // Outer loop i is the z row and inner loop j the x column; the entrance check runs first,
        // and every remaining cell becomes filler.
        for (int i = 0; i < GridSize; i++)
        {
            for (int j = 0; j < GridSize; j++)
            {
                if (j == startPos.x && i == 0)
                {
                    AddEntranceTile(j, i);
                }
                else if (j == endPos.x && i == endPos.y)
                {
                    AddBedRoomTile(j, i);
                }
                else
                {
                    AddTile(j, i, TileType.FILLER);
                }
            }
        }
    }

    void AddTile(int x, int z, TileType type)
    {
        GameObject tilePrefab;
        GameObject tileObjectsPrefab;
        // Cell centre in world space: half a tile in from this object's origin plus x whole tiles,
        // scaled per axis; with TileSize 5 and scale 1, x = 2 gives 2.5 + 10 = 12.5.
        Vector3 tilePosition = transform.position + new Vector3(0.5f * TileSize * transform.localScale.x + x * TileSize * transform.localScale.x, 0, 0.5f * TileSize * transform.localScale.z + z * TileSize * transform.localScale.z);
        Quaternion tileRotation = Quaternion.identity;

        // Corner cells touch two borders and get the two-door tile, each corner turned by its own
        // rotation.
        if ((x == 0 || x == GridSize - 1) && (z == 0 || z == GridSize - 1))
        {
            tilePrefab = TwoDoorsTile;
            tileObjectsPrefab = GetTileObjectsPrefab(type, 2);
            if (x == 0 && z == 0)
            {
                tileRotation = Quaternion.Euler(0, 180, 0);
            }
            else if (x == 0 && z == GridSize - 1)
            {
                tileRotation = Quaternion.Euler(0, -90, 0);
            }
            else if (x == GridSize - 1 && z == 0)
            {
                tileRotation = Quaternion.Euler(0, 90, 0);
            }
            else if (x == GridSize - 1 && z == GridSize - 1)
            {
                tileRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        else if ((x == 0 || x == GridSize - 1) && (z != 0 && z != GridSize - 1) || (x != 0 && x != GridSize - 1) && (z == 0 || z == GridSize - 1))
        {
            tilePrefab = ThreeDoorsTile;
            tileObjectsPrefab = GetTileObjectsPrefab(type, 3);
            if (x == 0)
            {
                tileRotation = Quaternion.Euler(0, 180, 0);
            }
            else if (x == GridSize - 1)
            {
                tileRotation = Quaternion.Euler(0, 0, 0);
            }
            else if (z == 0)
            {
                tileRotation = Quaternion.Euler(0, 90, 0);
            }
            else if (z == GridSize - 1)
            {
                tileRotation = Quaternion.Euler(0, -90, 0);
            }
        }
        else
        {
            tilePrefab = ForDoorsTile;
            tileObjectsPrefab = GetTileObjectsPrefab(type, 4);
            tileRotation = Quaternion.identity;
        }

        // Tiles are parented to this object, while the position passed is already in world space.
        Instantiate(tilePrefab, tilePosition, tileRotation, transform);
        if (tileObjectsPrefab != null)
        {
            Instantiate(tileObjectsPrefab, tilePosition, tileRotation, transform);
        }
    }

    void AddEntranceTile(int x, int z)
    {
        GameObject tilePrefab;
        GameObject tileObjectsPrefab;
        Vector3 tilePosition = transform.position + new Vector3(0.5f * TileSize * transform.localScale.x + x * TileSize * transform.localScale.x, 0, 0.5f * TileSize * transform.localScale.z + z * TileSize * transform.localScale.z);
        Quaternion tileRotation = Quaternion.identity;

        // At a corner the entrance takes a three-door tile with the rotation AddTile uses for that
        // x side, where AddTile would place a two-door tile.
        if (x == 0)
        {
            tilePrefab = ThreeDoorsTile;
            tileObjectsPrefab = GetTileObjectsPrefab(TileType.ENTRANCE, 3);
            tileRotation = Quaternion.Euler(0, 180, 0);
        }
        else if (x == GridSize - 1)
        {
            tilePrefab = ThreeDoorsTile;
            tileObjectsPrefab = GetTileObjectsPrefab(TileType.ENTRANCE, 3);
            tileRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            // Any other first-row column takes the four-door tile, not the three-door tile AddTile
            // gives a side cell.
            tilePrefab = ForDoorsTile;
            tileObjectsPrefab = GetTileObjectsPrefab(TileType.ENTRANCE, 4);
            tileRotation = Quaternion.Euler(0, 0, 0);
        }

        Instantiate(tilePrefab, tilePosition, tileRotation, transform);
        if (tileObjectsPrefab != null)
        {
            Instantiate(tileObjectsPrefab, tilePosition, tileRotation, transform);
        }
    }

    void AddBedRoomTile(int x, int z)
    {
        GameObject tileObjectsPrefab = GetTileObjectsPrefab(TileType.BEDROOM, 1);
        Vector3 tilePosition = transform.position + new Vector3(0.5f * TileSize * transform.localScale.x + x * TileSize * transform.localScale.x, 0, 0.5f * TileSize * transform.localScale.z + z * TileSize * transform.localScale.z);
        Quaternion tileRotation;
        int angle;
        
        do
        {
            // Rerolls while the rotation is the one excluded for a border side the cell lies on,
            // so a corner excludes two. The rolled whole angle is compared, as the one read back
            // from the quaternion may be off by a little.
            angle = Random.Range(0, 4) * 90;
            tileRotation = Quaternion.Euler(0, angle, 0);
        } while ((x == 0 && angle == 0) || (x == GridSize - 1 && angle == 180) || (z == 0 && angle == 270) || (z == GridSize - 1 && angle == 90));

        // The bedroom always uses the one-door tile, and its furnishing shares the rerolled
        // rotation.
        Instantiate(OneDoorTile, tilePosition, tileRotation, transform);
        if (tileObjectsPrefab != null)
        {
            Instantiate(tileObjectsPrefab, tilePosition, tileRotation, transform);
        }
    }

    /// <summary>
    /// Returns a random element of the pool matching the tile type and door count, or null when
    /// that pool is empty or the pair has no pool.
    /// </summary>
    GameObject GetTileObjectsPrefab(TileType type, int doorsAmount)
    {
        switch (type)
        {
            case TileType.ENTRANCE:
                if (doorsAmount == 3 && ThreeDoorsEntranceObjects.Length > 0)
                {
                    return ThreeDoorsEntranceObjects[Random.Range(0, ThreeDoorsEntranceObjects.Length)];
                }
                else if (doorsAmount == 4 && ForDoorsEntranceObjects.Length > 0)
                {
                    return ForDoorsEntranceObjects[Random.Range(0, ForDoorsEntranceObjects.Length)];
                }
                break;
            case TileType.BEDROOM:
                if (doorsAmount == 1 && OneDoorsBedroomObjects.Length > 0)
                {
                    return OneDoorsBedroomObjects[Random.Range(0, OneDoorsBedroomObjects.Length)];
                }
                break;
            case TileType.FILLER:
                if (doorsAmount == 2 && TwoDoorsFillerObjects.Length > 0)
                {
                    return TwoDoorsFillerObjects[Random.Range(0, TwoDoorsFillerObjects.Length)];
                }
                else if (doorsAmount == 3 && ThreeDoorsFillerObjects.Length > 0)
                {
                    return ThreeDoorsFillerObjects[Random.Range(0, ThreeDoorsFillerObjects.Length)];
                }
                else if (doorsAmount == 4 && ForDoorsFillerObjects.Length > 0)
                {
                    return ForDoorsFillerObjects[Random.Range(0, ForDoorsFillerObjects.Length)];
                }
                break;
        }
        return null;
    }
}
