/*
 * Menu button that cycles the match's ball option on each click and shows either the option's
 * sprite or a question-mark text. OnEnable loads the stored option, and every click writes the new
 * one back to the match settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BallSelectionButton : UI_MenuItem
{
    public Image BallImage;
    public Text BallText;
    /// <summary>
    /// Indexed by the enum value, so entries must follow BallOption's order for every option below
    /// Random.
    /// </summary>
    public Sprite[] BallOptionSprites;

    private BallOption selectedOption;

    protected override void OnEnable()
    {
        base.OnEnable();

        selectedOption = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption;
        // The two random options have no sprite of their own; the image keeps its last one.
        if (selectedOption < BallOption.Random)
            BallImage.sprite = BallOptionSprites[(int) selectedOption];
    }

    public override void OnClickButton()
    {
        base.OnClickButton();

        // Cycling follows the enum's declared order.
        selectedOption++;
        // Values past RandomEachRound wrap back to Soccer.
        if (selectedOption > BallOption.RandomEachRound)
            selectedOption = BallOption.Soccer;

        // The two random choices hide the image and show a text label instead, sized 16 for "?"
        // and 10 for the two-line per-round label.
        if (selectedOption == BallOption.Random)
        {
            BallImage.enabled = false;
            BallText.enabled = true;
            BallText.text = "?";
            BallText.fontSize = 16;
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption = selectedOption;
        }
        else if (selectedOption == BallOption.RandomEachRound)
        {
            BallImage.enabled = false;
            BallText.enabled = true;
            BallText.text = "?/\n round";
            BallText.fontSize = 10;
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption = selectedOption;
        }
        else
        {
            BallImage.enabled = true;
            BallText.enabled = false;
            BallImage.sprite = BallOptionSprites[(int) selectedOption];
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption = selectedOption;
        }
    }
}
