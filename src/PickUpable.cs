using UnityEngine;

/// <summary>
/// An item a player can carry and throw (rocks, bombs, trap projectiles). While carried it is a
/// child of its holder with physics off; when released it goes back under its original parent.
/// </summary>
public class PickUpable : MonoBehaviour
{
    /// <summary>
    /// Shown only in frames in which HighlightOn was called.
    /// </summary>
    public GameObject Highlight;

    private Rigidbody2D body;
    private Transform originalParent;
    private bool highlighted;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    public void SetOriginalParent(Transform parent)
    {
        originalParent = parent;
    }

    /// <summary>
    /// An item lying somewhere remembers that place; one made in the holder's hands (a bomb) keeps
    /// its original parent, the top level unless set.
    /// </summary>
    public void PickUp(Transform holder)
    {
        if (transform.parent != holder)
        {
            originalParent = transform.parent;
        }

        transform.SetParent(holder, true);
        body.simulated = false;
    }

    public void Throw(Vector2 force)
    {
        Release();
        body.velocity = Vector2.zero;
        body.AddForce(force, ForceMode2D.Impulse);
    }

    public void Dropped()
    {
        Release();
    }

    public void HighlightOn()
    {
        highlighted = true;
    }

    private void LateUpdate()
    {
        if (Highlight != null)
        {
            Highlight.SetActive(highlighted);
        }

        highlighted = false;
    }

    private void Release()
    {
        transform.SetParent(originalParent, true);
        body.simulated = true;
    }
}
