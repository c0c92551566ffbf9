/*
 * Shows a setting level as child images, the first filledAmount using SettingsBarItem and the rest
 * SettingsBarDot; AddFilled and RemoveFilled cycle the level, wrapping between zero and the image
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsBar : MonoBehaviour
{
    [Header("Sprites")]
    public Sprite SettingsBarItem;

    public Sprite SettingsBarDot;
    private Image[] items;
    private int filledAmount;

    private void Awake()
    {
        if (items == null)
        {
            items = transform.GetComponentsInChildren<Image>();
        }
    }

    public void UpdateFilledItems()
    {
        if (items == null)
        {
            // Fetched here as well so that a call made before Awake still finds the images.
            items = transform.GetComponentsInChildren<Image>();
        }

        foreach (var item in items)
        {
            item.sprite = SettingsBarDot;
        }

        for (var i = 0; i < filledAmount; i++)
        {
            items[i].sprite = SettingsBarItem;
        }
    }

    public void AddFilled()
    {
        filledAmount++;

        // With 5 images, adding at 5 wraps to 0; removing at 0 wraps back to 5.
        if (filledAmount > items.Length)
            filledAmount = 0;

        UpdateFilledItems();
    }

    public void RemoveFilled()
    {
        filledAmount--;

        if (filledAmount < 0)
            filledAmount = items.Length;

        UpdateFilledItems();
    }

    public int GetFilledAmount()
    {
        return filledAmount;
    }

    public void SetFilledAmount(int filledAmount)
    {
        // Expects a value from 0 to the image count, since it is stored as given.
        this.filledAmount = filledAmount;
        UpdateFilledItems();
    }
}
