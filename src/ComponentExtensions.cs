/*
 * Searches the component's own transform and all of its descendants for the first object whose
 * name matches exactly, and returns null when none does.
 */
using UnityEngine;

public static class ComponentExtensions
{

	public static GameObject FindDeep (this Component self, string name, bool includeInactive = false)
	{
		Transform[] trs = self.GetComponentsInChildren<Transform> (includeInactive);
		foreach (Transform tr in trs) {
			if (tr.name == name) {
				return tr.gameObject;
			}
		}
		return null;
	}
}
