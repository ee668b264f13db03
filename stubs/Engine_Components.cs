// Stand-in for the game engine's built-in components (UnityEngine): renderers, sprites, particles,
// animations, audio, text meshes, the camera and 2D box colliders. They hold the state the scripts set
// and read back; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time = 1;
    }

    public class Sprite : Object
    {
        public Bounds bounds;
    }

    public class AudioClip : Object { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public Color startColor = Color.white;
        public bool enableEmission = true;
        public float emissionRate = 10;
        public float playbackSpeed = 1;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        public string[] clips = new string[0];
        public string playing;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!clips.Contains(name)) return null;
                if (!states.ContainsKey(name)) states[name] = new AnimationState();
                return states[name];
            }
        }

        public bool Play() { return clips.Length > 0 && Play(clips[0]); }

        public bool Play(string animation)
        {
            if (!clips.Contains(animation)) return false;
            playing = animation;
            return true;
        }

        public void Stop() { playing = null; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1, pitch = 1;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false once a non-looping
        /// clip has played out.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioLowPassFilter : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Takes the first enabled, live camera in the engine's list whatever its tag, unlike
            // Unity, which returns the enabled camera tagged MainCamera.
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => c.enabled && Engine.Alive(c)); }
        }

        float Unit() { return 2 * orthographicSize / Screen.height; }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            // Treats the camera as orthographic and unrotated; Unity also applies its rotation
            // and, for perspective cameras, the field of view.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit(), c.y + (p.y - Screen.height / 2f) * Unit(), c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Unit() + Screen.width / 2f, (p.y - c.y) / Unit() + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        // World centre and half size: size and offset times the scale; rotation is not taken into account.
        void Box(out Vector3 centre, out float half_x, out float half_y)
        {
            var t = go.transform;
            centre = t.TransformPoint(offset);
            var s = t.lossyScale;
            half_x = Math.Abs(size.x * s.x) / 2;
            half_y = Math.Abs(size.y * s.y) / 2;
        }

        internal bool Contains(Vector2 p)
        {
            Box(out var c, out var hx, out var hy);
            return Math.Abs(p.x - c.x) <= hx && Math.Abs(p.y - c.y) <= hy;
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            Box(out var c, out var hx, out var hy);
            other.Box(out var d, out var kx, out var ky);
            return Math.Abs(c.x - d.x) < hx + kx && Math.Abs(c.y - d.y) < hy + ky;
        }
    }
}
