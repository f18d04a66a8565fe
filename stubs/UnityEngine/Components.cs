// Stand-in for Unity's built-in components and assets (SpriteRenderer, Sprite, Texture2D, Material, Animator,
// AudioSource, AudioClip, BoxCollider2D, Camera, Grid, TextAsset). Nothing is drawn or heard: they hold and
// record what they were told.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [SerializeField] private int m_SortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The texture and pivot are dropped, unlike in Unity; the sprite keeps only its rect.
            return new Sprite { rect = rect };
        }
    }

    public class Material : Object
    {
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        // The stand-in has no clips: every state lasts a second.
        public float length { get { return 1f; } }

        public bool IsName(string name) { return state == name; }
    }

    public sealed class Animator : Behaviour
    {
        [SerializeField] private string m_State = string.Empty;

        public void Play(string stateName) { m_State = stateName; }

        public void Rebind() { m_State = string.Empty; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }
    }

    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept, unlike Unity's clip.
            return new AudioClip { name = name };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        private bool playing;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get { return playing; } }

        /// <summary>
        /// isPlaying stays true until Stop, even after a clip that does not loop would have ended;
        /// Unity clears it then.
        /// </summary>
        public void Play() { playing = m_Clip != null; }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private Vector2 m_Offset;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
    }

    public sealed class Grid : Behaviour
    {
    }

    // An orthographic camera: m_OrthographicSize is half the height of the view in world units.
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.components)
                {
                    if (c is Camera camera && !c.destroyed && camera.enabled && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) return camera;
                }
                return null;
            }
        }

        private float UnitsPerPixel { get { return 2f * m_OrthographicSize / Screen.height; } }

        /// <summary>
        /// The z given passes through unchanged; in Unity it is a distance added to the camera's z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * UnitsPerPixel, center.y + (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3((position.x - center.x) / UnitsPerPixel + Screen.width / 2f, (position.y - center.y) / UnitsPerPixel + Screen.height / 2f, position.z);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }
}
