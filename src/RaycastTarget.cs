using UnityEngine;

public class RaycastTarget : MonoBehaviour 
{
    public float length;
    public Color color;
    public LayerMask layerMask;

    /// <summary>
    /// Casts along local right, so the ray follows rotation and mirroring. Uses the layerMask field.
    /// </summary>
    public RaycastHit2D Raycast2D()
    {
        Vector3 fwd = transform.TransformDirection(Vector3.right * Mathf.Sign(transform.lossyScale.x));
        return Physics2D.Raycast(transform.position, fwd, length, layerMask);
    }

    /// <summary>
    /// The passed mask replaces the field for this cast.
    /// </summary>
    public RaycastHit2D Raycast2D(LayerMask layerMask)
    {
        Vector3 fwd = transform.TransformDirection(Vector3.right * Mathf.Sign(transform.lossyScale.x));
        return Physics2D.Raycast(transform.position, fwd, length, layerMask);
    }

    void OnDrawGizmos() 
    {
        Gizmos.color = color;
        Gizmos.DrawRay(transform.position, transform.TransformDirection(Vector3.right) * length);
    }
}
