/*
 * On Awake, scales the object in x and y by one random value between min and max, keeping its z
 * scale.
 */
using UnityEngine;

public class RandomScale : MonoBehaviour 
{
    public float max = 10f;
    public float min = 2f;

    void Awake()
    {
        var scale = Random.Range(this.min, this.max);
        this.transform.localScale = new Vector3(scale, scale, this.transform.localScale.z);
    }
}
