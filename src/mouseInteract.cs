/*
 * Handles the mouse on one sticker: hover swaps between mat and matOver, and a click derives a
 * face normal, an outer edge, then a rotation axis and slice index from the sticker's box, and
 * starts nCube.selectRotate unless the cube is already tweening.
 */
using UnityEngine;

public class mouseInteract : MonoBehaviour {
	public int n;
	public Material mat;
	public Material matOver;

	void OnMouseEnter() {
		renderer.material = matOver;
	}

	void OnMouseExit() {
		renderer.material = mat;
	}

	// Turns the slice that carries this sticker over the outer edge of its face nearest to it.
	void OnMouseDown() {
		nCube cube = (nCube) FindObjectOfType(typeof(nCube));
		if (cube.isTweening) return;
		Transform box = transform;
		while (box.parent != cube.transform) box = box.parent;
		Vector3 p = box.position;
		// The sticker's offset from its box, rounded per component to an axis, e.g. (0, 0.5, 0)
		// gives (0, 1, 0).
		Vector3 normal = Axis(transform.position - p);
		Vector3 half = Vector3.zero;
		foreach (Vector3 v in ((MeshFilter) GetComponent(typeof(MeshFilter))).mesh.vertices) half += v;
		half = transform.rotation * half;
		Vector3 edge = Vector3.zero;
		foreach (Vector3 a in new Vector3[] {Vector3.right, Vector3.up, Vector3.forward}) {
			float d = Vector3.Dot(p, a);
			// Skips the normal's own axis and any axis on which the box is not on the outer layer:
			// with n = 3 an outer box sits at ±1, and 2 × 1 = n - 1.
			if (Vector3.Dot(a, normal) != 0 || Mathf.Round(2 * Mathf.Abs(d)) != n - 1) continue;
			Vector3 e = d < 0 ? -a : a;
			if (edge == Vector3.zero || Vector3.Dot(half, e) > Vector3.Dot(half, edge)) edge = e;
		}
		Vector3 axis = Vector3.Cross(edge, normal);
		string axisName = axis.x != 0 ? "x" : axis.y != 0 ? "y" : "z";
		// Maps the box's coordinate to a slice from 0 to n - 1: with n = 3, -1 gives 0 and 1 gives
		// 2.
		int index = (int) Mathf.Round((axis.x != 0 ? p.x : axis.y != 0 ? p.y : p.z) + 0.5f * (n - 1));
		cube.isTweening = cube.tweening;
		cube.StartCoroutine(cube.selectRotate(axisName, axis, index, index, index, !cube.tweening));
	}

	static Vector3 Axis(Vector3 v) {
		return new Vector3(Mathf.Round(v.x / v.magnitude), Mathf.Round(v.y / v.magnitude), Mathf.Round(v.z / v.magnitude));
	}
}
