// Stand-in for the Unity engine: renderers, mesh, material, sprite, animator, particles, 2D colliders and audio (state holders).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>
        /// Unity's getter returns a per-renderer copy of the shared material. This stub just stores
        /// and returns the assigned object, so renderers given the same Material share it.
        /// </summary>
        public Material material { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object { }

    public class Animator : Behaviour
    {
        List<KeyValuePair<string, string>> events = new List<KeyValuePair<string, string>>();
        public string lastTrigger;

        public void AddEvent(string trigger, string methodName) { events.Add(new KeyValuePair<string, string>(trigger, methodName)); }

        // The clip's end event: the method reaches the object in the next frame.
        public void SetTrigger(string name)
        {
            // No state machine runs here, unlike Unity: the trigger is only recorded, and each
            // method added for it through AddEvent is queued.
            lastTrigger = name;
            foreach (var e in events)
                if (e.Key == name) EngineHost.QueueAnimationEvent(gameObject, e.Value);
        }

        internal override void ResetClone() { events = new List<KeyValuePair<string, string>>(events); }
    }

    public sealed class ParticleSystem : Component
    {
        internal float elapsed;
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public Color startColor { get; set; } = Color.white;
        public float duration { get; set; } = 1f;

        public void Play()
        {
            isPlaying = true;
            elapsed = 0;
            if (!EngineHost.particles.Contains(this)) EngineHost.particles.Add(this);
        }

        public void Stop() { isPlaying = false; EngineHost.particles.Remove(this); }

        internal override void ResetClone() { isPlaying = false; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
