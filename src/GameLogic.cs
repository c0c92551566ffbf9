using UnityEngine;

/// <summary>
/// Level flow of the level-generator prototype; PlayerStartPosition reports a player reaching the
/// goal tile here.
/// </summary>
public class GameLogic : MonoBehaviour
{
    public void OnGoal()
    {
        Debug.Log("Goal reached");
    }
}
