using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings bar that switches vsync off and on. It starts from the current QualitySettings value;
/// UI_ApplySettingsButton applies the chosen count.
/// </summary>
public class UI_VsyncBar : MonoBehaviour
{
    public Text VsyncText;

    private int vsyncCount;

    private void OnEnable()
    {
        vsyncCount = QualitySettings.vSyncCount > 0 ? 1 : 0;
        UpdateVsyncText();
    }

    public void Next()
    {
        Step();
    }

    public void Previous()
    {
        Step();
    }

    public int GetVsyncCount()
    {
        return vsyncCount;
    }

    /// <summary>
    /// With two values, stepping either way toggles.
    /// </summary>
    private void Step()
    {
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
        vsyncCount = 1 - vsyncCount;
        UpdateVsyncText();
    }

    private void UpdateVsyncText()
    {
        VsyncText.text = vsyncCount == 0 ? "< Off >" : "< On >";
    }
}
