/*
 * Marks a start or goal spot: once flagged as goal, a Player-tagged collider entering it destroys
 * that object's whole root hierarchy and calls gameLogic.OnGoal.
 */
using UnityEngine;

public class PlayerStartPosition : MonoBehaviour 
{
    public GameLogic gameLogic;

    bool goal;

    public void SetGoal(bool goal) 
    {
        this.goal = goal;
    }

    public bool IsGoal()
    {
        return goal;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player") && goal)
        {
            Destroy(collider.transform.root.gameObject);
            gameLogic.OnGoal();
        }
    }
}
