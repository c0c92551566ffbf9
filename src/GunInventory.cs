using UnityEngine;

/// <summary>
/// The player's gun inventory in the level-generator prototype; PlayerLogic only looks it up.
/// </summary>
public class GunInventory : MonoBehaviour
{
}
