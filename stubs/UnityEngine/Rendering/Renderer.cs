// Stand-in for UnityEngine.Renderer, SpriteRenderer, TrailRenderer and LineRenderer (Unity engine): they hold what they would draw.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
        // Seconds a trail point lives.
        public float time { get; set; } = 5f;

        // Removes the trail's points; none are kept here.
        public void Clear()
        {
        }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
}
