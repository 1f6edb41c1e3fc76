// Stand-in for the Opsive Third Person Controller ObjectPool: only what src/ calls.
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    /// <summary>Reuses copies of an original instead of making and destroying them.</summary>
    public static class ObjectPool
    {
        // original -> its copies now back in the pool (inactive)
        private static readonly Dictionary<GameObject, List<GameObject>> s_free = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
        // copy -> the original it was made from
        private static readonly Dictionary<GameObject, GameObject> s_originals = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

        /// <summary>A pooled copy of original placed there, or a new copy when none is free. Active as the original is.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            List<GameObject> free;
            if (s_free.TryGetValue(original, out free))
            {
                while (free.Count > 0)
                {
                    var copy = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    // One destroyed meanwhile is forgotten.
                    if (copy == null)
                    {
                        s_originals.Remove(copy);
                        continue;
                    }
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                    copy.SetActive(original.activeSelf);
                    return copy;
                }
            }
            var made = UnityEngine.Object.Instantiate(original, position, rotation);
            s_originals[made] = original;
            return made;
        }

        /// <summary>Puts a pooled copy back, inactive; anything else is destroyed.</summary>
        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            GameObject original;
            if (!s_originals.TryGetValue(obj, out original))
            {
                UnityEngine.Object.Destroy(obj);
                return;
            }
            List<GameObject> free;
            if (!s_free.TryGetValue(original, out free))
            {
                free = new List<GameObject>();
                s_free[original] = free;
            }
            obj.SetActive(false);
            if (!free.Contains(obj)) free.Add(obj);
        }
    }
}
