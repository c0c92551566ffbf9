/*
 * Abstract base for characters: subclasses implement damage handling, and the base class reports
 * velocity from the attached CharacterController2D.
 */
using UnityEngine;

public abstract class BaseCharacterLogic : MonoBehaviour {

    public bool TurnToLeftOnStart;
    protected bool turnedToLeftOnStart;

    public bool inWeb;

    internal Prime31.CharacterController2D _controller;

    public abstract void TakeDamage(Vector3 damageDir, int damage, bool passOut, bool freezeFrame);

    public Vector2 GetVelocity() {
        return _controller.velocity;
    }
}
