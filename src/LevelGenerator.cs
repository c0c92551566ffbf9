/*
 * Builds a level as a width-by-height grid of rooms and regenerates it when R is pressed.
 * GenerateLevel first clears the previous level. It then runs a random walk from a random cell on
 * the top row down past the bottom row, recording a RoomType for each visited cell in roomPath.
 * Each cell gets a random room prefab from the Resources folder numbered after its type, and that
 * room builds its own tiles. The tiles are copied into one level-wide array, which a second pass
 * scans to mark brick edges and place webs. A ring of boundary objects is built around the grid on
 * the first run only.
 */
using System;
using System.Collections.Generic;
using CydeVik.Utils;
using Prime31;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// The values index the Rooms/&lt;n&gt; folders loaded in Awake. Cells the walk never visits
    /// keep the default value 0, which has no named member, so they draw from Rooms/0.
    /// </summary>
    public enum RoomType
    {
        UNDEFINED = -1,
        NORMAL = 1,
        DROP = 2,
        OPEN_ABOVE = 3,
        OPEN_BOTH = 4,
        ENTRANCE = 5,
        ENTRANCE_OPEN = 6,
        EXIT = 7,
        EXIT_OPEN = 8,
        SUBROOM = 9
    }

    /// <summary>
    /// Shared placeholder that GetTile returns for cells outside the grid or with no tile; its type
    /// is reset to UNDEFINED on every call.
    /// </summary>
    private static Tile defaultValue = new Tile();

    public int width = 4;
    public int height = 4;

    /// <summary>
    /// World size of one room. Vector3.Scale with a grid cell gives the room's position; for
    /// example, cell (2, 1) lands at (20, 8).
    /// </summary>
    public Vector2 size = new Vector2(10, 8);

    public GameObject cursorPrefab;
    public GameObject boundaryPrefab;

    public bool debug;

    private IDictionary<int, GameObject[]> rooms;

    private List<GameObject> cursors;
    private List<GameObject> boundaries;
    public RoomType[,] roomPath;

    public Room[,] levelObjects;

    public LevelData levelData;

	void Awake()
    {
        rooms = new Dictionary<int, GameObject[]>();

        // Loads folders 0 to 8, which covers the walk's types 1 to 8 and the default 0.
        for (var i = 0; i < 9; i++)
        {
            rooms[i] = Resources.LoadAll<GameObject>("Rooms/" + i + "/");
        }

        cursors = new List<GameObject>();
        boundaries = new List<GameObject>();
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            GenerateLevel();
        }
    }

    public void GenerateLevel()
    {

        // Removes every object carrying a CharacterController2D, not only players, before the new
        // level is built.
        foreach (CharacterController2D player in FindObjectsOfType<CharacterController2D>())
        {
            Destroy(player.gameObject);
        }

        foreach (GameObject cursor in cursors)
        {
            Destroy(cursor);
        }
        cursors.Clear();

        // levelObjects is allocated once at width by height; later runs destroy the old rooms in
        // place.
        if (levelObjects == null)
        {
            levelObjects = new Room[width, height];
        }
        else
        {
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    if (levelObjects[x, y] != null)
                        Destroy(levelObjects[x, y].gameObject);
                }
            }
        }

        roomPath = new RoomType[width, height];

        // The walk starts on the top row (y = height - 1) and moves toward y = 0.
        var pos = new Vector2(Random.Range(0, width), height - 1);
        var dir = Vector2.zero;

        var i = 0;

        var done = false;

        while (!done)
        {
            // The type first depends on how the cell was entered: the first cell is the entrance,
            // and a cell reached by a downward move is open above.
            var roomType = RoomType.NORMAL;

            if (i == 0)
            {
                roomType = RoomType.ENTRANCE;
            }
            else if (dir.y < 0)
            {
                roomType = RoomType.OPEN_ABOVE;
            }

            if (debug)
                cursors.Add(Instantiate(cursorPrefab, Vector3.Scale(pos, size) + cursorPrefab.transform.position, Quaternion.identity));

            // d runs from 0 to 4. Values 0 and 1 pick left and 2 and 3 pick right, but only when
            // the walk is not already moving sideways, so a horizontal run keeps its direction. A
            // 4 always turns down, which gives a one-in-five chance per step.
            int d = Random.Range(0, 5);
            if (d < 2 && Mathf.Abs(dir.x) <= 0.0f)
            {
                dir.x = -1;
                dir.y = 0;
            }
            else if (d < 4 && Mathf.Abs(dir.x) <= 0.0f)
            {
                dir.x = 1;
                dir.y = 0;
            }
            else if (d >= 4)
            {
                dir.x = 0;
                dir.y = -1;
            }

            var nextPos = pos + dir;

            // Only x is checked: running into a side wall forces a downward step instead.
            if (nextPos.x < 0)
            {
                dir.x = 0;
                dir.y = -1;
            }
            else if (nextPos.x > width - 1)
            {
                dir.x = 0;
                dir.y = -1;
            }

            // A cell left by a downward move must open below. NORMAL becomes DROP, OPEN_ABOVE
            // becomes OPEN_BOTH (capped there), and the entrance becomes ENTRANCE_OPEN.
            if (dir.y < 0)
            {
                if (roomType != RoomType.ENTRANCE)
                {
                    roomType++;
                    if (roomType > RoomType.OPEN_BOTH)
                    {
                        roomType = RoomType.OPEN_BOTH;
                    }
                }
                else
                {
                    roomType = RoomType.ENTRANCE_OPEN;
                }
            }

            roomPath[(int) pos.x, (int) pos.y] = roomType;

            pos += dir;


            // Stepping below row 0 ends the walk. The last bottom-row cell becomes the exit, and
            // it is open when the cell above it was a DROP or OPEN_BOTH.
            if (pos.y < 0) {
                done = true;
                pos -= dir;
                RoomType last = roomPath[(int) pos.x, (int) pos.y + 1];
                if (last == RoomType.DROP || last == RoomType.OPEN_BOTH)
                {
                    roomType = RoomType.EXIT_OPEN;
                    roomPath[(int)pos.x, (int)pos.y] = roomType;
                }
                else
                {
                    roomType = RoomType.EXIT;
                    roomPath[(int)pos.x, (int)pos.y] = roomType;
                }
            }

            ++i;

            // Guards against a walk that never finishes.
            if (i > 100)
            {
                Debug.LogError("Unable to finish level gen!");
                done = true;
            }
        }
        

        // The tile dimensions assume every room is 10 by 8 tiles; for example, a 4 by 4 grid gives
        // 40 by 32 tiles.
        var levelWidth = width*10;
        var levelHeight = height*8;

        Tile[,] levelTiles = new Tile[levelWidth,levelHeight];

        // Copy throughout level objects
        for (var x = 0; x < width; x++)
        {
            for (var y = 0; y < height; y++)
            {
                var roomType = roomPath[x, y];


                // The room's Awake runs during Instantiate and allocates its tile array, which
                // GenerateRoom then fills.
                GameObject room = Instantiate(rooms[(int)roomType].GetRandom(), Vector3.Scale(new Vector2(x, y), size), Quaternion.identity, transform);
                levelObjects[x, y] = room.GetComponent<Room>();

                levelObjects[x, y].GenerateRoom(roomType);


                // Tile (sx, sy) of cell (x, y) lands at (x*10 + sx, y*8 + sy); for example, cell
                // (1, 2), tile (3, 4) goes to (13, 20).
                var tstartx = x*10;
                var tstarty = y*8;
                for (var sx = 0; sx < 10; sx++)
                {
                    for (var sy = 0; sy < 8; sy++)
                    {
                        levelTiles[tstartx + sx, tstarty + sy] = levelObjects[x, y].GetTileData()[sx, sy];
                    }
                }
            }
        }

        // Generate variations
        for (var x = 0; x < levelWidth; x++)
        {
            for (var y = 0; y < levelHeight; y++)
            {
                Tile tile = GetTile(levelTiles, x, y);
                // y + 1 is the tile above, since rooms lay out tiles upward. A brick with no brick
                // on top gets variation 1.
                if (tile != null && tile.type == TileType.BRICK && GetTile(levelTiles, x, y + 1).type != TileType.BRICK) tile.SetVariation(1);

                // A web goes in a background tile that stands on a solid tile, when a solid tile
                // lies one or two rows above and another lies diagonally above on either side.
                if (tile.type == TileType.BACKGROUND && tile.type != TileType.UNDEFINED && GetTile(levelTiles, x, y - 1).IsSolid())
                {
                    if (GetTile(levelTiles, x, y + 1).IsSolid() || GetTile(levelTiles, x, y + 2).IsSolid()){
                        if(GetTile(levelTiles, x + 1, y + 1).IsSolid() || GetTile(levelTiles, x - 1, y + 1).IsSolid()){
                            levelData.SpawnWeb(tile.transform, 0, 0);
                        }
                    }
                }

                // A web also goes in a background tile enclosed by solid tiles below, left and
                // right; a tile can pass both tests.
                if (tile.type == TileType.BACKGROUND && tile.type != TileType.UNDEFINED && GetTile(levelTiles, x, y - 1).IsSolid() && GetTile(levelTiles, x - 1, y).IsSolid() && GetTile(levelTiles, x + 1, y).IsSolid()){
                    levelData.SpawnWeb(tile.transform, 0, 0);
                }
            }
        }

        // Boundaries are built only once and kept across regenerations. The loops place width + 2
        // pieces along y = -1 and along y = height, then height pieces down each side at x = -1
        // and x = width. A 4 by 4 grid gets 20.
        if (boundaries.Count == 0)
        {
            for (var x = -1; x < width + 1; x++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(x, -1), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }

            for (var x = -1; x < width + 1; x++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(x, height), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }

            for (var y = 0; y < height; y++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(-1, y), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }

            for (var y = 0; y < height; y++)
            {
                GameObject boundary = Instantiate(boundaryPrefab, Vector3.Scale(new Vector2(width, y), size), Quaternion.identity, transform);
                boundaries.Add(boundary);
            }
        }



    }

    private Tile GetTile(Tile[,] levelTiles, int x, int y)
    {
        // Reset on every call, so the shared placeholder always reports UNDEFINED when it is
        // returned.
        defaultValue.type = TileType.UNDEFINED;

        // Bounds are in tiles: ten per room across and eight per room up.
        var width = this.width * 10;
        var height = this.height * 8;

        if (x < width && y < height && x >= 0 && y >= 0)
        {
            Tile t = levelTiles[x, y];
            if (t != null)
            {
                return t;
            }
            return defaultValue;
        }

        return defaultValue;

    }

}
