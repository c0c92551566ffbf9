/*
 * Holds the player's health, bombs and treasure score; Start gives three health and five bombs,
 * and TakeDamage removes one health.
 */
using UnityEngine;

public class PlayerVariables : MonoBehaviour 
{
    public int Health { get; set; }
    public int Bombs { get; set; }
    public int Treasures { get; set; }

    public void TakeDamage() 
    {
        Health -= 1;
    }
    
    void Start()
    {
        Health = 3;
        Bombs = 5;
    }
}
