/// <summary>
/// A round clock that counts down (time left) or up (time taken) between a start and an end
/// value. It only advances between Start and Reset, and stops at the end value.
/// </summary>
public class SimpleRoundTimer
{
    public enum TimerType
    {
        Ascending,
        Descending
    }

    private readonly TimerType type;
    private readonly float startValue;
    private readonly float endValue;
    private float timer;
    private bool started;

    public SimpleRoundTimer(TimerType type, float startValue, float endValue)
    {
        this.type = type;
        this.startValue = startValue;
        this.endValue = endValue;
        timer = startValue;
    }

    /// <summary>
    /// Starts or resumes the timer; calling it again while started changes nothing.
    /// </summary>
    public void Start()
    {
        started = true;
    }

    public void Update(float deltaTime)
    {
        if (!started || IsFinished())
        {
            return;
        }

        if (type == TimerType.Descending)
        {
            timer -= deltaTime;
            if (timer < endValue)
            {
                timer = endValue;
            }
        }
        else
        {
            timer += deltaTime;
            if (timer > endValue)
            {
                timer = endValue;
            }
        }
    }

    public float GetTimer()
    {
        return timer;
    }

    public bool IsFinished()
    {
        return type == TimerType.Descending ? timer <= endValue : timer >= endValue;
    }

    /// <summary>
    /// Back to the start value, stopped until the next Start.
    /// </summary>
    public void Reset()
    {
        timer = startValue;
        started = false;
    }
}
