/*
 * Shows kick power as an image filled up to half its area, with one of three sprites by power;
 * blinking starts near full power.
 */
using UnityEngine;
using UnityEngine.UI;

public class KickIndicator : MonoBehaviour
{
	public Sprite[] PowerColorings;

	public Animator Animator;
	public Image Image;

	void OnEnable()
	{
		Image.fillAmount = 0;
	}

	public void UpdatePercentFilled(float percent)
	{
		// Percent 0 to 100 maps to fill 0 to 0.5; e.g. 90 gives 0.45, the third sprite and no
		// blinking, while 0 leaves blinking unchanged.
		var percentAmount = percent / 100 / 2;
		percentAmount = Mathf.Clamp(percentAmount, 0, 0.5f);

		if (percentAmount <= .25f)
			Image.sprite = PowerColorings[0];
		else if (percentAmount <= .4f)
			Image.sprite = PowerColorings[1];
		else
			Image.sprite = PowerColorings[2];

		if (percentAmount >= .48f)
			Animator.SetBool("Blinking", true);
		else if (percentAmount > 0)
			Animator.SetBool("Blinking", false);

		Image.fillAmount = percentAmount;
	}
}
