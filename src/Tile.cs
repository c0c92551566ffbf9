/*
 * Level tile that stores its TileType and room type, reports whether it is solid and can swap in
 * one sprite variation; alternativeTiles lists replacement objects with a chance each.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    [System.Serializable]
    public struct AlternativeTile
    {
        public int chance;
        public GameObject tileObject;
    }

    /// <summary>
    /// Exposes the enum as a char by casting both ways, so each TileType value maps to one
    /// character code and back.
    /// </summary>
    public char TileType
    {
        get 
        {
            return (char)type;
        }
        set
        {
            this.type = (global::TileType)value;
        }
    }

    public LevelGenerator.RoomType RoomType { get; set; }

    [Tooltip("Reference to an alternative tile that will be spawned if tile chance is triggered")]
    public AlternativeTile[] alternativeTiles;

    SpriteRenderer sr;

    public TileType type;
    public Sprite type1;

    public bool IsSolid() 
    {
        return this.type == global::TileType.BRICK || this.type == global::TileType.BLOCK;
    }

    void Awake()
    {
        this.sr = GetComponentInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// Only variation 1 changes anything; other values keep the current sprite. Needs Awake to have
    /// found a SpriteRenderer.
    /// </summary>
    public void SetVariation(int variationType)
    {
        if (variationType == 1)
        {
            this.sr.sprite = this.type1;
        }
    }
}
