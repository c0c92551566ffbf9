/*
 * Each time it is enabled, shows the stored time for StatKey as "BEST: " plus the seconds, or
 * clears the text when the stat manager returns "???".
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BestTimeText : MonoBehaviour
{
    public Text BestTimeText;
    public string StatKey;

    private void OnEnable()
    {
        var secondsString = SingletonBehaviour<StatManager>.Instance.GetTimeStatSeconds(StatKey);

        if (secondsString == "???")
        {
            BestTimeText.text = string.Empty;
            return;
        }

        BestTimeText.text = $"BEST: {secondsString}";
    }
}
