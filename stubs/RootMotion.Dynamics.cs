// Stand-in for the PuppetMaster asset-store plug-in (RootMotion.Dynamics): plain components that hold
// what the scripts set; Kill sets the puppet dead and state Alive revives it.
using UnityEngine;

namespace RootMotion.Dynamics {
	public class PuppetMaster : MonoBehaviour {
		public enum Mode { Active, Disabled }
		public enum State { Alive, Dead }
		public struct StateSettings {
			public static StateSettings Default => new StateSettings();
		}

		public Mode mode;
		public State state;
		public Muscle[] muscles = new Muscle[0];

		public void Kill(StateSettings stateSettings) { state = State.Dead; }
	}

	public class Muscle {
		public string name;
		public Transform target;
		public MuscleCollisionBroadcaster broadcaster = new MuscleCollisionBroadcaster();
	}

	// Holds the last hit.
	public class MuscleCollisionBroadcaster {
		public float unPin;
		public Vector3 force, position;
		public void Hit(float unPin, Vector3 force, Vector3 position) {
			this.unPin = unPin;
			this.force = force;
			this.position = position;
		}
	}

	public class BehaviourPuppet : MonoBehaviour {
		public enum State { Puppet, Unpinned, GetUp }
		public State state;
		public int groundLayers;
	}
}
