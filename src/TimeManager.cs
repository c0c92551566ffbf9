/*
 * Controls Time.timeScale: the two slow-motion calls drop it to a fixed factor, and Update then
 * raises it linearly in unscaled time back to DefaultTimeScale, holding it while the match is
 * paused.
 */
using UnityEngine;

public class TimeManager : SingletonBehaviour<TimeManager>
{
    private bool kick;
    private float chargeFactor = 1f;

    public float DefaultTimeScale = 1f;
    public float slowdownFactor = 0.05f;
    public float kickSlowdownFactor = 0.05f;
    public float slowdownLength = 2f;
    public float kickSlowdownLength = 2;

    private void Update()
    {
        if (SingletonBehaviour<MatchLogic>.Instance != null && SingletonBehaviour<MatchLogic>.Instance.Paused)
        {
            return;
        }

        if (kick)
        {
            // The kick rate is 1 / (kickSlowdownLength * chargeFactor) per real second; length 2
            // and charge 2 give 0.25 per second, so 0.05 climbs to 1 in 3.8 seconds.
            Time.timeScale = Mathf.Clamp(
                Time.timeScale + (1f / kickSlowdownLength / chargeFactor * Time.unscaledDeltaTime), 0f,
                DefaultTimeScale);
        }
        else
        {
            Time.timeScale = Mathf.Clamp(Time.timeScale + (1f / slowdownLength * Time.unscaledDeltaTime), 0f,
                DefaultTimeScale);
        }
    }

    public void DoSlowMotion()
    {
        kick = false;

        Time.timeScale = slowdownFactor;
        // Physics step becomes 0.2 times the new scale (0.05 gives 0.01), and nothing here
        // restores it as timeScale recovers.
        Time.fixedDeltaTime = Time.timeScale * 0.2f;
    }

    public void DoKickSlowmotion(float chargeFactor)
    {
        kick = true;
        this.chargeFactor = chargeFactor;

        Time.timeScale = kickSlowdownFactor;
        Time.fixedDeltaTime = Time.timeScale * 0.2f;
    }
}
