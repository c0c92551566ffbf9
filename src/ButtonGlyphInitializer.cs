using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows on a button which input triggers ActionName for a player: the controller glyph in
/// GlyphImage and, for keyboards, the key name in KeyText.
/// </summary>
public class ButtonGlyphInitializer : MonoBehaviour
{
    public string ActionName;
    public Image GlyphImage;
    public Text KeyText;

    public void Initialize(Player player)
    {
        var glyphManager = SingletonBehaviour<RewiredControllerGlyphManager>.Instance;
        GlyphImage.sprite = glyphManager.GetCurrentGlyphForAction(player, ActionName);
        KeyText.text = glyphManager.GetCurrentKeyboardButtonForAction(player, ActionName);
    }
}
