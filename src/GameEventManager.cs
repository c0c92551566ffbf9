using System;

/// <summary>
/// Static game events of the level-generator prototype. Each method is called right after the
/// matching player value changed and raises its event for the HUD.
/// </summary>
public static class GameEventManager
{
    public static event Action ScoreDidUpdate;
    public static event Action BombAmountDidUpdate;
    public static event Action HealthDidUpdate;

    public static void ScoreDidUpdateEvent()
    {
        ScoreDidUpdate?.Invoke();
    }

    public static void BombAmountDidUpdateEvent()
    {
        BombAmountDidUpdate?.Invoke();
    }

    public static void HealthDidUpdateEvent()
    {
        HealthDidUpdate?.Invoke();
    }
}
