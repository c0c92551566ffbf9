/*
 * Stores a scene name on an object and has no behavior of its own.
 */
using UnityEngine;

public class InvisibleDoor : MonoBehaviour
{
    public string scene;
}
