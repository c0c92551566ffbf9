// Blank placeholders for the game's art and sound: silent clips and empty sprites.
using UnityEngine;

namespace Example
{
    public static class Placeholders
    {
        /// <summary>
        /// Creates a mono 44.1 kHz clip whose length in samples is the product, truncated: 0.5 s
        /// gives 22050 samples. No sample data is written.
        /// </summary>
        public static AudioClip Silence(string name, float seconds = 0.5f) =>
            AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

        public static AudioClipData Sound(string name, float seconds = 0.5f)
        {
            var data = new AudioClipData();
            // Wraps the silent clip in the AudioClipData that AudioManager fields expect.
            data.Initialize(Silence(name, seconds));
            return data;
        }

        public static Sprite Sprite(string name)
        {
            // The rect covers the whole 16 by 16 texture, and the pivot is its centre; no pixels
            // are ever set.
            var sprite = UnityEngine.Sprite.Create(new Texture2D { width = 16, height = 16 }, new Rect(0f, 0f, 16f, 16f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
