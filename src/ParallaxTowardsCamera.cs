using UnityEngine;

public class ParallaxTowardsCamera : MonoBehaviour
{
    public float ParallaxFactor = 3f;
    public bool RotateWithCamera = true;

    private Camera camera;
    private Vector3 camPosDelta;

    private void Awake()
    {
        camera = Camera.main;
    }

    private void OnEnable()
    {
        // The offset from the camera's parallax position is captured on enable and kept as the
        // reference for the parallax.
        camPosDelta = transform.position - camera.transform.position / ParallaxFactor;
    }

    private void LateUpdate()
    {
        // Only x follows the camera, at one over ParallaxFactor; with factor 3, a camera move of 9
        // units moves this 3.
        var smoothCamPos = camera.transform.position / ParallaxFactor + camPosDelta;
        transform.position = new Vector3(smoothCamPos.x, transform.position.y, transform.position.z);
        // With the flag on, the z rotation is copied from the camera.
        if (RotateWithCamera)
        {
            var rotation = transform.rotation.eulerAngles;
            var camRotation = camera.transform.rotation.eulerAngles;
            rotation.z = camRotation.z;
            transform.rotation = Quaternion.Euler(rotation);
        }
    }
}
