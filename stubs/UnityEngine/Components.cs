// Stand-in for Unity's engine (UnityEngine): the engine's side of the built-in components, kept as state a
// host can read. What a player would only see or hear, and Unity keeps no state of, is one log line.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_tag;
        public bool IsTag(string tag) => m_tag == tag;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        /// <summary>Tags of the states, as an animator controller would give them.</summary>
        public readonly Dictionary<string, string> stateTags = new Dictionary<string, string>();
        /// <summary>The state last played.</summary>
        public string currentState = "";

        public void SetTrigger(string name) => m_params[name] = true;
        public void ResetTrigger(string name) => m_params.Remove(name);
        public void SetBool(string name, bool value) => m_params[name] = value;
        public void SetFloat(string name, float value) => m_params[name] = value;
        public void SetInteger(string name, int value) => m_params[name] = value;
        public bool GetBool(string name) => m_params.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => m_params.TryGetValue(name, out var v) && v is int i ? i : 0;
        /// <summary>Whether a trigger is set and not yet consumed by the host.</summary>
        public bool IsTriggerSet(string name) => GetBool(name);
        public void Play(string stateName, int layer = 0) => currentState = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { m_tag = stateTags.TryGetValue(currentState, out var t) ? t : "" };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Debug.Log("[Audio] play " + Name(clip) + " on " + name); }
        public void PlayDelayed(float delay) { isPlaying = true; Debug.Log("[Audio] play " + Name(clip) + " on " + name + " after " + delay + " s"); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) => Debug.Log("[Audio] one shot " + Name(c) + " on " + name);
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) => Debug.Log("[Audio] clip " + Name(c) + " at " + position);
        static string Name(AudioClip c) => c != null ? c.name : "null";
    }

    public class AudioListener : Behaviour { }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        /// <summary>An impulse changes the velocity by force / mass at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode) =>
            velocity += force / mass;
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class Collision
    {
        public Collision(Collider collider, Rigidbody body)
        {
            this.collider = collider; rigidbody = body;
        }
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Texture : Object { }
    public class RenderTexture : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) => m_textures[name] = value;
        public Texture GetTexture(string name) => m_textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled = true;
        /// <summary>This renderer's own material, made on first use as Unity does.</summary>
        public Material material { get => m_material ??= new Material { name = name + " (Instance)" }; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class TrailRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv2 = new Vector2[0];
        public bool isDynamic { get; private set; }
        public void MarkDynamic() => isDynamic = true;
    }

    public class ParticleSystem : Component
    {
        public void Play() { Debug.Log("[Particles] play " + name + " at " + transform.position); }
        public void Emit(int count) { Debug.Log("[Particles] emit " + count + " from " + name + " at " + transform.position); }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Host.s_objects)
                    if (go.activeInHierarchy && go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }
}
