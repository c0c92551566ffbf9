// Stand-in for UnityEngine.Camera (Unity engine): an orthographic view at its transform's position; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        // Half the view's height in world units.
        public float orthographicSize { get; set; } = 5f;

        public float aspect { get; set; } = 16f / 9f;

        public RenderTexture targetTexture { get; set; }

        // Viewport x and y run 0..1 across the view (rotation ignored); z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3(
                (position.x - eye.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - eye.y) / (2f * orthographicSize) + 0.5f,
                position.z - eye.z);
        }
    }
}
