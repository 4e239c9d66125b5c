using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks its active children downwards, cellHeight apart, in child order or by name.
/// </summary>
public class UICustomGrid : MonoBehaviour {

	public		float					cellHeight					= 100f;
	public		bool					sortByName					= false;

	public		void			Reposition					()								{
		List<Transform>	children			= new List<Transform>();

		for (int i = 0; i < transform.childCount; ++i) {
			Transform	child				= transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				children.Add				(child);
			}
		}

		if (sortByName) {
			children.Sort					((a, b) => string.CompareOrdinal(a.name, b.name));
		}

		for (int i = 0; i < children.Count; ++i) {
			children[i].localPosition		= new Vector3(0f, -cellHeight * i, children[i].localPosition.z);
		}
	}
}
