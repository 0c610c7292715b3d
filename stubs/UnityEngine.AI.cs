// Stand-in for Unity's navigation (UnityEngine.AI) and scene loading (UnityEngine.SceneManagement).
// The ground is flat and open, so a path is the straight line to the destination.
using System;

namespace UnityEngine.AI {
	public class NavMeshPath {
		public Vector3[] corners = new Vector3[0];
	}

	public static class NavMesh {
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) {
			path.corners = new[] { sourcePosition, targetPosition };
			return true;
		}
	}

	// Moves and turns its transform toward the destination at speed, and stops within stoppingDistance.
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f, stoppingDistance;
		public bool isStopped;
		Vector3 destination;

		public bool hasPath { get; private set; }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;
		public Vector3 desiredVelocity =>
			hasPath && !isStopped && remainingDistance > stoppingDistance ? (destination - transform.position).normalized * speed : Vector3.zero;

		public bool SetDestination(Vector3 target) {
			destination = target;
			hasPath = true;
			isStopped = false;
			return true;
		}

		public bool SetPath(NavMeshPath path) => SetDestination(path.corners[path.corners.Length - 1]);

		public void Stop() { isStopped = true; }

		// A deactivated agent loses its path.
		void OnDisable() { hasPath = false; }

		void Update() {
			Vector3 v = desiredVelocity;
			if (v == Vector3.zero) return;
			float step = Math.Min(speed * Time.deltaTime, remainingDistance - stoppingDistance);
			transform.rotation = Quaternion.LookRotation(new Vector3(v.x, 0, v.z));
			transform.position += v.normalized * step;
		}
	}
}

namespace UnityEngine.SceneManagement {
	// The host's part: builds the scene (in code, where Unity reads a scene file) and wakes it.
	public static class SceneManager {
		public static void LoadScene(Action build) { Engine.Load(build); }
	}
}
