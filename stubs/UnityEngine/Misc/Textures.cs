// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Sprite and their enums (Unity engine): sizes and settings, no pixels.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public enum RenderTextureFormat
    {
        Default = 7
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public bool useMipMap { get; set; }

        // Nothing is allocated on a GPU, so there is nothing to free.
        public void Release()
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// This is always the same as rect here, while Unity's textureRect differs for sprites
        /// packed into an atlas.
        /// </summary>
        public Rect textureRect => rect;

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }
}
