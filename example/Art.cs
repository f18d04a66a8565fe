using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Example
{
    /// <summary>
    /// The missing art and sound: blank sprites and silent clips with names, and a font of blank letters.
    /// </summary>
    public static class Art
    {
        private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        private static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
        private static SpriteFont font;
        private static AudioMixer mixer;

        public static void Reset()
        {
            sprites.Clear();
            clips.Clear();
            font = null;
            mixer = null;
        }

        public static Sprite Sprite(string name, int width = 32, int height = 32)
        {
            if (!sprites.TryGetValue(name, out Sprite sprite))
            {
                sprite = UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                sprites[name] = sprite;
            }
            return sprite;
        }

        public static AudioClip Clip(string name)
        {
            if (!clips.TryGetValue(name, out AudioClip clip))
            {
                clip = AudioClip.Create(name, 44100, 1, 44100, false);
                clips[name] = clip;
            }
            return clip;
        }

        public static AudioMixer Mixer { get { return mixer ?? (mixer = new AudioMixer { name = "Mixer" }); } }

        // Printable ASCII; anything else is drawn with '?'.
        public static SpriteFont Font
        {
            get
            {
                if (font == null)
                {
                    var chars = new List<SpriteFont.CChar>();
                    for (char c = '!'; c <= '~'; c++) chars.Add(new SpriteFont.CChar { name = c, image = Sprite("font_" + (int)c, 4, 7) });
                    font = ScriptableObject.CreateInstance<SpriteFont>();
                    font.name = "Font";
                    font.chars = chars;
                }
                return font;
            }
        }
    }
}
