/*
 * Relays EnableBallAnimationEvent to the Baseball in BallParent, which must be assigned.
 */
using UnityEngine;

public class MasterHand : MonoBehaviour
{
    public Baseball BallParent;

    public void EnableBallAnimationEvent()
    {
        BallParent.EnableBallAnimationEvent();
    }
}
