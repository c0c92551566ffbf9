/*
 * String constants for tag names, so comparisons such as the one in Snake share one spelling.
 */
using UnityEngine;

public class Tags : MonoBehaviour
{
    public static readonly string Default = "Default";
    public static readonly string Crate = "Crate";
    public static readonly string Ground = "Ground";
    public static readonly string Bullet = "Bullet";
    public static readonly string Wall = "Wall";
    public static readonly string Player = "Player";
}
