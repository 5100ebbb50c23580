// Stand-in for the NGUI UI toolkit: NGUITools, the helpers that add, destroy and relayer UI objects.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// Instantiates the prefab under the parent with a reset local transform and the parent's layer; also called as go.AddChild(prefab).
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// The object leaves its parent at once, so the parent's child lists no longer count it; it is destroyed at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// Every object under t (not t itself) gets the layer.
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	internal static List<Transform> ActiveChildren(Transform t)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) children.Add(t.GetChild(i));
		return children;
	}
}
