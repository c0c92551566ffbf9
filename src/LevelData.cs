using UnityEngine;

/// <summary>
/// Prefabs for the level generator: one tile prefab per layout char (TileChars[i] uses
/// TilePrefabs[i]), plus the things rooms place. A null result means "place nothing".
/// </summary>
public class LevelData : MonoBehaviour
{
    public string TileChars = "";
    public GameObject[] TilePrefabs;
    public GameObject TreasurePrefab;
    public GameObject RockPrefab;
    public GameObject FloorEnemyPrefab;
    public GameObject CeilingEnemyPrefab;
    public GameObject WebPrefab;

    public GameObject GetTilePrefab(char tile)
    {
        var index = TileChars.IndexOf(tile);
        return index >= 0 && TilePrefabs != null && index < TilePrefabs.Length ? TilePrefabs[index] : null;
    }

    public GameObject GetTreasurePrefab()
    {
        return TreasurePrefab;
    }

    public GameObject GetRockPrefab()
    {
        return RockPrefab;
    }

    public GameObject GetFloorEnemy()
    {
        return FloorEnemyPrefab;
    }

    public GameObject GetCeilingEnemyPrefab()
    {
        return CeilingEnemyPrefab;
    }

    /// <summary>
    /// Places a web on the tile, offset by (x, y).
    /// </summary>
    public void SpawnWeb(Transform tile, int x, int y)
    {
        if (WebPrefab != null)
        {
            Instantiate(WebPrefab, tile.position + new Vector3(x, y, 0f), Quaternion.identity, tile);
        }
    }
}
