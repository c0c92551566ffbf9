/*
 * Pickup worth value points: the first Player-layer collider to enter adds value to its
 * PlayerVariables.Treasures, spawns the collect effect, raises the score event and removes the
 * treasure.
 */
using UnityEngine;

public class Treasure : MonoBehaviour
{
    public enum TreasureState
    {
        UNCOLLECTED,
        COLLECTED
    }

    public int value = 500;
    public GameObject treasureCollectEffect;
    TreasureState state;

    void Awake()
    {
        this.state = TreasureState.UNCOLLECTED;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player") && state == TreasureState.UNCOLLECTED)
        {
            // Set first, so a second overlap before Destroy takes effect at frame end can't
            // collect it again.
            this.state = TreasureState.COLLECTED;
            collision.GetComponent<PlayerVariables>().Treasures += this.value;
            Instantiate(this.treasureCollectEffect, this.transform.position, Quaternion.identity);
            GameEventManager.ScoreDidUpdateEvent();
            Destroy(gameObject);
        }
    }
}
