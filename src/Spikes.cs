/*
 * Kills a player hitting the spikes fast enough: for a collider on the Player layer, the absolute
 * vertical velocity of its CharacterController2D is compared with deadlyVelocity.y.
 */
using Prime31;
using UnityEngine;

public class Spikes : MonoBehaviour
{
    public Vector2 deadlyVelocity;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player")) 
        {
            var controller = collision.GetComponent<CharacterController2D>();

            print(controller.velocity.y);

            // Only the y part is used; with y 5, falling at -6 kills and at -4 does not.
            if (Mathf.Abs(controller.velocity.y) > deadlyVelocity.y)
            {
                collision.GetComponent<PlayerLogic>().SetDead(); 
            }
        }
    }
}
