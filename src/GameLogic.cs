using Rewired;
using UnityEngine;

/// <summary>
/// Level flow of the level-generator prototype: the first level is generated at the start and the
/// next one after PlayerStartPosition reports a player at the goal. Whenever a level has been
/// generated (R in LevelGenerator generates one too), the player spawner brings the player to the
/// entrance's start tile. The spawned player's pick-up and bomb actions reach its PlayerLogic.
/// </summary>
public class GameLogic : MonoBehaviour
{
    public LevelGenerator levelGenerator;
    public ResetableObjectSpawner playerSpawner;

    private bool goalReached;
    private PlayerStartPosition entrance;

    void Start()
    {
        levelGenerator.GenerateLevel();
    }

    public void OnGoal()
    {
        // Generated in Update, not in this trigger callback: the new traps would start while the
        // old level's bricks, destroyed at the end of the frame, still stand.
        goalReached = true;
    }

    void Update()
    {
        if (goalReached)
        {
            goalReached = false;
            levelGenerator.GenerateLevel();
        }

        // Generating destroys the old level, its entrance and the player.
        if (entrance == null)
        {
            SpawnAtEntrance();
        }

        var player = playerSpawner.SpawnedObjectInstance;
        if (player != null)
        {
            var playerLogic = player.GetComponent<PlayerLogic>();
            var input = ReInput.players.GetPlayer(playerLogic.RewiredPlayerId);
            if (input.GetButtonDown((int)PlayerAction.PickUp))
            {
                playerLogic.PickUpAndThrowObjects();
            }

            if (input.GetButtonDown((int)PlayerAction.Bomb))
            {
                playerLogic.TakeBomb();
            }
        }
    }

    private void SpawnAtEntrance()
    {
        // The start tile that is not a goal is the entrance.
        foreach (var room in levelGenerator.levelObjects)
        {
            var start = room.GetComponentInChildren<PlayerStartPosition>();
            if (start != null && !start.IsGoal())
            {
                entrance = start;
                playerSpawner.transform.position = start.transform.position;
                playerSpawner.RespawnObject();
                return;
            }
        }
    }
}
