/*
 * Road network for traffic. Roads builds one Road from the mesh of each child of its second child
 * and answers which road a driver should take next. Road turns its mesh vertices into two driving
 * lanes running in opposite directions, plus sparse walkway points. Check rejects roads that are
 * narrow, blocked, far away or behind the driver. GetClosest picks among the roads that pass,
 * heading toward the destination when one is given or choosing at random otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Roads : MonoBehaviour {
	/// <summary>
	/// Static, so callers need no reference; Awake fills it.
	/// </summary>
	static Road[] roads;

	void Awake() {
		Transform parent = transform.GetChild(1);
		roads = new Road[parent.childCount];
		for (int i = 0; i < parent.childCount; i++) {
			roads[i] = new Road(parent.GetChild(i));
		}
	}

	public static void Block(Transform t, bool v = true) {
		// Array.Find returns null for a transform with no Road, so the assignment then throws.
		Array.Find(roads, (Road el) => el.t == t).blocked = v;
	}

	public static Road GetClosest(Transform t, Road currentRoad, Transform destination) {
		Road[] _roads = Array.FindAll(roads, (Road el) => el != currentRoad && el.Check(t));

		if (_roads.Length > 0) {
			if (destination != null) {
				return GetClosestToTransform(destination, _roads);
			} else {
				return _roads[UnityEngine.Random.Range(0, _roads.Length)];
            }
		} else {
			// When no road passes Check, the driver stays on the current road, or falls back to
			// the first road when there is none.
			return currentRoad ?? roads[0];
		}
	}

	static Road GetClosestToTransform(Transform t, Road[] _roads) {
		float closest = float.MaxValue, dist = 0;
		int index = 0;
		for (int i = 0; i < _roads.Length; i++) {
			// Each road is measured by the first point of whichever of its lanes starts nearer the
			// destination.
			if ((dist = Tools.getSqrDistPos(t.position, _roads[i].GetPoints(t)[0])) < closest) {
				closest = dist;
				index = i;
			}
		}
		return _roads[index];
	}

	public static Road[] GetPeopleRoads() {
		return roads;
	}
}

/// <summary>
/// Lane data for one road mesh. It relies on the mesh's vertex layout, with vertices 4 and 5
/// spanning the road's width.
/// </summary>
public class Road {
	public Transform t;
	public bool blocked;
	float width;
	int vc, offset = 10;
	Vector3[] vertices;
	List<Vector3> points = new List<Vector3>();
	List<Vector3> points2 = new List<Vector3>();
	List<Vector3> peoplePoints = new List<Vector3>();

	public Road(Transform t) {
		this.t = t;
		Mesh mesh = t.GetComponent<MeshFilter>().sharedMesh;
		vertices = mesh.vertices;
		vc = mesh.vertexCount;
		// The width is kept squared and rounded. Vertices 7 units apart give 49, the minimum Check
		// accepts; 14 apart give 196, the point where the lanes move closer to the edges.
		width = Mathf.Round((vertices[4] - vertices[5]).sqrMagnitude);
		GeneratePoints();
	}

	public bool Check(Transform t) {
		if (width < 49 || blocked) {
			return false;
		}
		float dist = Tools.getSqrDistPos(t.position, points[0]), dist2 = Tools.getSqrDistPos(t.position, points2[0]);
		// A road is skipped when both lane starts are more than about 31.6 units away (1000
		// squared).
		if (dist > 1000 && dist2 > 1000) {
			return false;
		} else {
			// The road is accepted only if the nearer lane start is not behind the driver.
			return !Tools.IsBack(t, dist2 < dist ? points2[0] : points[0]);
        }
	}

	void GeneratePoints() {
		for (int i = 5; i < vc; i += offset) {
			// Every tenth vertex pair from 5 gives one lane point, a quarter of the way across on
			// narrow roads and 15% on wide ones. points2 walks backwards from vc - 6 and
			// interpolates from the other vertex, giving the opposite lane.
			points.Add(Vector3.Lerp(vertices[i], vertices[i - 1], width < 196 ? 0.25f : 0.15f));
		}
		for (int i = vc - 6; i > 0; i -= offset) {
			points2.Add(Vector3.Lerp(vertices[i + 1], vertices[i], width < 196 ? 0.75f : 0.85f));
        }
		// Walkway points use the midpoint of every hundredth vertex pair, starting at 2.
		for (int i = 2; i < vc; i += offset * 10) {
			peoplePoints.Add(Vector3.Lerp(vertices[i], vertices[i - 1], 0.5f));
		}
	}

	public List<Vector3> GetPoints(Transform t) {
		// Returns the lane whose first point is nearer the transform.
		return Tools.getSqrDistPos(t.position, points2[0]) < Tools.getSqrDistPos(t.position, points[0])
							? points2
							: points;
	}

	public List<Vector3> GetPeoplePoints() {
		return peoplePoints;
	}
}
