/*
 * Offers the same exact-name search as the Component version, starting from a GameObject, plus a
 * one-call check for whether a component type is attached.
 */
using UnityEngine;

public static class GameObjectExtensions
{

	public static GameObject FindDeep (this GameObject self, string name, bool includeInactive = false)
	{
		Transform[] trs = self.GetComponentsInChildren<Transform> (includeInactive);
		foreach (Transform tr in trs) {
			if (tr.name == name) {
				return tr.gameObject;
			}
		}
		return null;
	}

	public static bool HasComponent<T> (this GameObject self) where T: Component
	{
		return self.GetComponent<T> () != null;
	}
}
