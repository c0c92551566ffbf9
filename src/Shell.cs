/*
 * Ejected shell casing: Awake gives its Rigidbody2D one upward push and a spin, and Update
 * destroys it once its lifetime runs out.
 */
using UnityEngine;

public class Shell : MonoBehaviour
{
    public float ejectForce = 100f;
    public float rotationForce = 10f;
    public float shellLife = 2f;

    private float stateTime;

    private void Awake()
    {
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * ejectForce);
        GetComponent<Rigidbody2D>().AddTorque(rotationForce);
    }

    void Update()
    {
        stateTime += Time.deltaTime;

        // The test is strictly greater, so with shellLife 2 the shell goes on the first frame
        // after 2 seconds.
        if (stateTime > shellLife) 
        {
            Destroy(gameObject);
        }
    }
}
