/*
 * Fills a round announcement with a main and optional secondary text and plays a voice clip:
 * SetupCurrentSound picks the clip by index into MaleVoiceAudioClips, and PlayCurrentSound plays
 * it one-shot, doing nothing until a clip is picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundStatusWidget : MonoBehaviour
{
    public Text AdditionalText;

    public Animator Animator;
    public AudioSource AudioSource;

    private AudioClip currentClip;

    public AudioClip[] MaleVoiceAudioClips;
    public Text Text;

    public void SetupTexts(string mainText, string additionalText = null)
    {
        Text.text = mainText;

        // Null or empty hides the secondary label; any other text shows it again.
        if (string.IsNullOrEmpty(additionalText))
        {
            AdditionalText.gameObject.SetActive(false);
            return;
        }

        if (!AdditionalText.gameObject.activeSelf)
            AdditionalText.gameObject.SetActive(true);
        AdditionalText.text = additionalText;
    }

    public void SetupCurrentSound(int clipIndex)
    {
        currentClip = MaleVoiceAudioClips[clipIndex];
    }

    public void PlayCurrentSound()
    {
        if (currentClip != null)
            AudioSource.PlayOneShot(currentClip);
    }
}
