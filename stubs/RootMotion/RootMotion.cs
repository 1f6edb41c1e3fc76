// Stand-in for the RootMotion shared code (Singleton, LayerMask extension): only what src/ calls.
using UnityEngine;

namespace RootMotion
{
    /// <summary>A component with one live instance, reachable through the static instance once it has woken.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T instance { get; private set; }

        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }

    public static class LayerMaskExtensions
    {
        /// <summary>Whether the layer's bit is set in the mask.</summary>
        public static bool Contains(this LayerMask mask, int layer)
        {
            return (mask.value & (1 << layer)) != 0;
        }
    }
}
