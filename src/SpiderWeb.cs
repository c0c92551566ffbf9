/*
 * Web that wears out while characters move inside it: each BaseCharacterLogic staying in the
 * trigger is flagged inWeb, moving drains strength until the web is destroyed, and the sprite
 * fades with it.
 */
using UnityEngine;

public class SpiderWeb : MonoBehaviour
{
    SpriteRenderer sr;
    /// <summary>
    /// Counts seconds of movement; Update halves it for alpha, so 2 is fully opaque and 1 half
    /// transparent.
    /// </summary>
    float strength = 2;

    void Awake()
    {
        sr = GetComponentInChildren<SpriteRenderer>();
    }

    void OnTriggerStay2D(Collider2D collision) 
    {
        var character = collision.gameObject.GetComponent<BaseCharacterLogic>();
        if (character != null)
        {
            character.inWeb = true;

            if (Mathf.Abs(character.GetVelocity().magnitude) > 0.1f)
            {
                // Drains per staying collider each physics step, so two moving characters wear it
                // out twice as fast.
                strength -= Time.deltaTime;
            }

            if (strength <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    void Update() 
    {
        if (sr != null)
        {
            sr.color = new Color(1f, 1f, 1f, strength / 2);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {

    }
}
