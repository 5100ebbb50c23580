/*
 * Adds an extension that instantiates a prefab from Resources and attaches it under a parent.
 */
using UnityEngine;

public static class NGUIToolsExtras {

    public static GameObject AddChild (this GameObject parent, string resourceName) {
        var newItem = Resources.Load(resourceName);
        // The cast yields null when the instantiated object is not a GameObject. That null is
        // returned and, like a null parent, skips the parenting below.
        var go = GameObject.Instantiate(newItem) as GameObject;
        if (go != null && parent != null) {
            Transform t = go.transform;

            // After parenting, the local transform is reset so the child sits at the parent's
            // origin with no rotation and unit scale, and the child takes the parent's layer.
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;

            go.layer = parent.layer;
        }
        return go;
    }
}
