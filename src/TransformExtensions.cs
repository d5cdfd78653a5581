using UnityEngine;

/// <summary>
/// Transform helpers used by the UI managers.
/// </summary>
public static class TransformExtensions {

    /// <summary>
    /// Destroys every child of the transform.
    /// </summary>
    public static void Clear(this Transform transform) {
        foreach (Transform child in transform) {
            Object.Destroy(child.gameObject);
        }
    }
}
