/*
 * Holds one room's layout as a text grid of tile characters and, in play mode, turns it into tile,
 * item and enemy objects. roomTiles stores the top row first, each row being width characters plus
 * a newline. GetTile and SetTile translate between that text and bottom-up (x, y) coordinates. In
 * the editor, OnValidate reflows pasted rawData into that layout, and OnEnable fills an empty grid
 * with '0' and strips carriage returns. GenerateRoom instantiates a prefab per character and
 * merges nested Room prefabs into this grid. It then uses runs of '0' cells above '1' cells to
 * place treasures, rocks and floor enemies, and checks the row below the top for ceiling enemies.
 */
using CydeVik.Utils;

using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class Room : MonoBehaviour
{
    /// <summary>
    /// A horizontal run of cells within one row; GetWidth is endX - startX.
    /// </summary>
    private struct CoordRange
    {
        public int startX, startY, endX, endY;
        public CoordRange(int sx, int sy, int ex, int ey)
        {
            this.startX = sx;
            this.startY = sy;
            this.endX = ex;
            this.endY = ey;
        }

        public void Reset()
        {
            startX = -1;
            startY = -1;
            endX = -1;
            endY = -1;
        }

        public int GetWidth()
        {
            return this.endX - this.startX;
        }
    }
    [HideInInspector]
    [Tooltip("Gets filled automatically by level generation, read only")]
    public LevelGenerator.RoomType roomType = LevelGenerator.RoomType.UNDEFINED;

    [TextArea(8, 10)]
    public string roomTiles;
    public string rawData;

    public int width = 10;
    public int height = 8;
    public LevelData levelData;

    /// <summary>
    /// Allocated in Awake, and only in play mode. Holds the Tile component at each cell, filled by
    /// GenerateRoom and MergeTiles.
    /// </summary>
    private Tile[,] tileObjects;

    public Tile[,] GetTileData()
    {
        return tileObjects;
    }


    void OnValidate()
    {
        if (!Application.isPlaying)
        {

            // rawData is read as one unbroken string of at least width*height characters and cut
            // into height lines of width each. It is then cleared, so it is applied only once.
            if (rawData != null && rawData.Length > 0)
            {
                StringBuilder sb = new StringBuilder();

                for (var i = 0; i < this.height; ++i)
                {
                    var idx = i*this.width;
                    sb.Append(rawData.Substring(idx, this.width) + "\n");
                }

                rawData = "";
                roomTiles = sb.ToString();

            }
        }
    }

    void OnEnable(){
        if (!IsValid())
        {
            var sb = new StringBuilder();
            for (var y = 0; y < height; ++y)
            {
                for (var x = 0; x < width; ++x)
                {
                    sb.Append('0');
                }
                sb.Append('\n');
            }
            roomTiles = sb.ToString();
        }

        // Each row must be exactly width + 1 characters for the index math in GetTile; an extra
        // '\r' per line would shift every row.
        if (roomTiles.IndexOf('\r') > 0)
        {
            Debug.LogError("Invalid line endings found");
            while (roomTiles.IndexOf('\r') > 0)
            {
                roomTiles = roomTiles.Remove(roomTiles.IndexOf('\r'), 1);
            }
        }
    }

    void Awake()
    {
        if (Application.isPlaying)
        {
            tileObjects = new Tile[width,height];
        }
    }


    public void GenerateRoom(LevelGenerator.RoomType type)
    {
        if (type == LevelGenerator.RoomType.SUBROOM)
        {
            return;
        }

        this.roomType = type;

        // A snapshot of the authored text. SetTile and MergeTiles replace roomTiles with new
        // strings, so this loop keeps reading the original characters while the later scans read
        // the merged grid.
        string tiles = this.roomTiles;

        for (var sx = 0; sx < width; ++sx)
        {
            for (var sy = 0; sy < height; ++sy)
            {
                char tile = GetTile(tiles, sx, sy);
                GameObject prefab = levelData.GetTilePrefab(tile);
                // An unknown character is rewritten to '0' in roomTiles, and the '0' prefab is
                // used instead.
                if (prefab == null)
                {
                    SetTile(sx, sy, '0');
                    tile = GetTile(sx, sy);
                    prefab = levelData.GetTilePrefab(tile);
                }


                if (prefab != null)
                {
                    GameObject tileObj = Instantiate(prefab, transform.position + new Vector3(sx, sy), Quaternion.identity, transform);
                    Room room = tileObj.GetComponent<Room>();
                    if (room != null)
                    {
                        // A nested room is moved down two units, and its whole grid is merged two
                        // rows below its anchor cell.
                        room.transform.Translate(new Vector3(0f, -2f));
                        room.GenerateRoom(type);
                        MergeTiles(sx, sy - 2, this, room);
                    }
                    else
                    {
                        Tile tileComp = tileObj.GetComponent<Tile>();
                        if (tileComp != null)
                        {
                            tileObj.GetComponent<Tile>().TileType = tile;
                            tileObj.GetComponent<Tile>().RoomType = roomType;
                            if (tileComp.type == TileType.START_END)
                            {
                                // Start/end markers become goals only in exit rooms.
                                tileObj.GetComponent<PlayerStartPosition>().SetGoal(roomType == LevelGenerator.RoomType.EXIT || roomType == LevelGenerator.RoomType.EXIT_OPEN);
                            }
                            // A Tile already placed here by a nested-room merge is kept.
                            if (tileObjects[sx, sy] == null)
                                tileObjects[sx, sy] = tileComp;
                        }
                        else
                        {
                            Debug.LogError("Tile without Tile script found " + prefab.name);
                        }
                    }
                }
                else
                {
                    Debug.LogError("Unable to find tile prefab " + tile);
                }
            }
        }

        List <CoordRange> stacks = new List <CoordRange>();

        var cur = new CoordRange(-1, -1, -1, -1);
        var isNewStack = false;
        // Scans each row for runs of '0' cells that have a '1' directly below. A run closes at the
        // first cell that breaks the pattern, so endX is exclusive; for example, matches at x =
        // 2..4 give start 2, end 5 and width 3.
        for (var y = 0; y < height; ++y)
        {
            for (var x = 0; x < width; ++x)
            {
                char tile = GetTile(x, y);
                char tileBelow = GetTile(x, y - 1);
                if (tile == '0' && tileBelow == '1')
                {
                    if (!isNewStack)
                    {
                        isNewStack = true;
                        cur.startX = x;
                        cur.startY = y;
                    }
                }
                else
                {
                    if (isNewStack)
                    {
                        cur.endX = x;
                        cur.endY = y;
                        stacks.Add(cur);
                        cur = new CoordRange(-1, -1, -1, -1);
                        isNewStack = false;
                    }
                }
            }
            // A run still open at the row's end closes at width - 1, so matches at x = 7..9 in a
            // 10-wide room give width 2.
            if (isNewStack)
            {
                cur.endX = width - 1;
                cur.endY = y;
                stacks.Add(cur);
                cur = new CoordRange(-1, -1, -1, -1);
                isNewStack = false;
            }
        }

        // Sorts the widest run first, so stacks[0] is where floor enemies are placed.
        stacks.Sort((x, y) => y.GetWidth().CompareTo(x.GetWidth()));

        // Items / enemies
        if (this.roomType != LevelGenerator.RoomType.ENTRANCE && roomType != LevelGenerator.RoomType.UNDEFINED)
        {
            for (var y = 0; y < height; ++y)
            {
                for (var x = 0; x < width; ++x)
                {
                    // Each matching cell also started a run in the scan above, so stacks has at
                    // least one entry here. Treasure and rock go on the cell itself; every floor
                    // enemy goes on the start of the widest run.
                    if (GetTile(x, y) == '0' && GetTile(x, y - 1) == '1')
                    {
                        var treasurePrefab = levelData.GetTreasurePrefab();
                        if (treasurePrefab != null)
                            Instantiate(treasurePrefab,
                                transform.position + new Vector3(x, y), Quaternion.identity, transform);
                        var rockPrefab = levelData.GetRockPrefab();
                        if (rockPrefab != null)
                            Instantiate(rockPrefab,
                                transform.position + new Vector3(x, y), Quaternion.identity, transform);
                        var floorEnemyPrefab = levelData.GetFloorEnemy();
                        if (floorEnemyPrefab != null)
                            Instantiate(floorEnemyPrefab,
                                transform.position + new Vector3(stacks[0].startX, stacks[0].startY, 0),
                                Quaternion.identity, transform);
                    }
                    // Ceiling enemies appear only on the row just below the top, in a two-high gap
                    // under a '1'.
                    if (y == height - 2 &&
                        GetTile(x, y) == '0' && GetTile(x, y - 1) == '0' && GetTile(x, y + 1) == '1')
                    {
                        var ceilingEnemyPrefab = levelData.GetCeilingEnemyPrefab();
                        if (ceilingEnemyPrefab != null)
                            Instantiate(ceilingEnemyPrefab,
                                    new Vector3(x, y), Quaternion.identity)
                                .transform.SetParent(transform, false);
                    }
                }
            }
        }
    }



    /// <summary>
    /// Copies room2's Tile references and characters into room1, with room2's origin placed at (sx,
    /// sy). room2 must fit inside room1 at that offset for the indices to stay in range.
    /// </summary>
    public static void MergeTiles(int sx, int sy, Room room1, Room room2)
    {
        for (var x = 0; x < room2.width; ++x)
        {
            for (var y = 0; y < room2.height; ++y)
            {
                room1.tileObjects[sx + x, sy + y] = room2.tileObjects[x, y];
                room1.SetTile(sx + x, sy + y, room2.GetTile(x, y));
            }
        }
    }

    private char GetTile(string tiles, int x, int y)
    {
        if (x < width && y < height && x >= 0 && y >= 0)
        {
            // Rows are stored top first with a newline after each. For width 10 and height 8, (0,
            // 0) is index 77 and (0, 7) is index 0.
            var i = (height - (y+1))*(width+1) + x;
            return tiles[i];
        }

        // Off-grid cells read as '_', which matches neither '0' nor '1' in the scans.
        return '_';
    }
    private char GetTile(int x, int y)
    {
        return GetTile(roomTiles, x, y);
    }

    private void SetTile(int x, int y, char c)
    {
        // Strings are immutable, so the text is rebuilt and roomTiles reassigned.
        var chars = roomTiles.ToCharArray();
        var idx = (height - (y+1)) * (width+1) + x;
        chars[idx] = c;
        roomTiles = new string(chars);
    }

    private bool IsValid()
    {
        // Empty text counts as invalid, and OnEnable replaces it with an all-'0' grid.
        return roomTiles.Length > 0;
    }
}
