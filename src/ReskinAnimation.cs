using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swaps the animated sprite of this object (SpriteRenderer or UI Image) for the frame with the
/// same number from another sprite sheet, such as "human1" or "human1_skeleton". Frames are named
/// "&lt;sheet&gt;_&lt;number&gt;" and the sheets are loaded from Resources by name.
/// </summary>
public class ReskinAnimation : MonoBehaviour
{
    private readonly Dictionary<string, Sprite> frames = new Dictionary<string, Sprite>();
    private SpriteRenderer spriteRenderer;
    private Image image;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        image = GetComponent<Image>();
    }

    public void SetSpriteSheetname(string spriteSheetName)
    {
        frames.Clear();
        foreach (var sprite in Resources.LoadAll<Sprite>(spriteSheetName))
        {
            frames[FrameNumber(sprite.name)] = sprite;
        }
    }

    /// <summary>
    /// Runs after the animator has set this frame's sprite.
    /// </summary>
    private void LateUpdate()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = Reskin(spriteRenderer.sprite);
        }

        if (image != null)
        {
            image.sprite = Reskin(image.sprite);
        }
    }

    private Sprite Reskin(Sprite sprite)
    {
        if (sprite == null || !frames.TryGetValue(FrameNumber(sprite.name), out var reskinned))
        {
            return sprite;
        }

        return reskinned;
    }

    private static string FrameNumber(string spriteName)
    {
        return spriteName.Substring(spriteName.LastIndexOf('_') + 1);
    }
}
