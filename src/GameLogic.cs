using UnityEngine;

/// <summary>
/// Level flow of the level-generator prototype: the first level is generated at the start and the
/// next one each time PlayerStartPosition reports a player at the goal; the player spawner then
/// brings the player to the entrance's start tile.
/// </summary>
public class GameLogic : MonoBehaviour
{
    public LevelGenerator levelGenerator;
    public ResetableObjectSpawner playerSpawner;

    void Start()
    {
        NextLevel();
    }

    public void OnGoal()
    {
        NextLevel();
    }

    private void NextLevel()
    {
        levelGenerator.GenerateLevel();

        // The start tile that is not a goal is the entrance.
        foreach (var room in levelGenerator.levelObjects)
        {
            var start = room.GetComponentInChildren<PlayerStartPosition>();
            if (start != null && !start.IsGoal())
            {
                playerSpawner.transform.position = start.transform.position;
                playerSpawner.RespawnObject();
                return;
            }
        }
    }
}
