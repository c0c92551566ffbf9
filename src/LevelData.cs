using UnityEngine;

/// <summary>
/// Prefabs for the level generator: one tile prefab per layout char (TileChars[i] uses
/// TilePrefabs[i]), plus the things rooms place, each with its chance in percent per asked cell. A null
/// result means "place nothing".
/// </summary>
public class LevelData : MonoBehaviour
{
    public string TileChars = "";
    public GameObject[] TilePrefabs;

    public GameObject TreasurePrefab;
    [Range(0, 100)]
    public int TreasureChance;
    public GameObject RockPrefab;
    [Range(0, 100)]
    public int RockChance;
    public GameObject FloorEnemyPrefab;
    [Range(0, 100)]
    public int FloorEnemyChance;
    public GameObject CeilingEnemyPrefab;
    [Range(0, 100)]
    public int CeilingEnemyChance;

    public GameObject WebPrefab;

    public GameObject GetTilePrefab(char tile)
    {
        var index = TileChars.IndexOf(tile);
        return index >= 0 ? TilePrefabs[index] : null;
    }

    public GameObject GetTreasurePrefab()
    {
        return ByChance(TreasurePrefab, TreasureChance);
    }

    public GameObject GetRockPrefab()
    {
        return ByChance(RockPrefab, RockChance);
    }

    public GameObject GetFloorEnemy()
    {
        return ByChance(FloorEnemyPrefab, FloorEnemyChance);
    }

    public GameObject GetCeilingEnemyPrefab()
    {
        return ByChance(CeilingEnemyPrefab, CeilingEnemyChance);
    }

    /// <summary>
    /// Places a web on the tile, offset by (x, y).
    /// </summary>
    public void SpawnWeb(Transform tile, int x, int y)
    {
        Instantiate(WebPrefab, tile.position + new Vector3(x, y, 0f), Quaternion.identity, tile);
    }

    /// <summary>
    /// Room asks once per cell, so the chance is per cell; 100 gives the prefab every time.
    /// </summary>
    private static GameObject ByChance(GameObject prefab, int chance)
    {
        return Random.Range(0, 100) < chance ? prefab : null;
    }
}
