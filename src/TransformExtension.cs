/*
 * Changes only a transform's local z; the copied position is written back whole.
 */
using UnityEngine;

public static class TransformExtension {
	public static void SetLocalZ(this Transform tr, float z) {
		Vector3 p = tr.localPosition;
		p.z = z;
		tr.localPosition = p;
	}
}
