// Stand-in for the Final IK asset-store plug-in (RootMotion.FinalIK): plain components that hold
// what the scripts set on them; there are no bones to bend here.
using UnityEngine;

namespace RootMotion.FinalIK {
	public class IKSolver {
		public class Bone {
			public Transform transform;
		}

		public float IKPositionWeight;
		public void SetIKPositionWeight(float weight) { IKPositionWeight = Mathf.Clamp01(weight); }
	}

	public class IKSolverAim : IKSolver {
		public Bone[] bones = new Bone[0];
		public Transform transform, target;
	}

	public class AimIK : MonoBehaviour {
		public IKSolverAim solver = new IKSolverAim();
	}

	public class BipedReferences {
		public Transform[] spine = new Transform[0];
		public Transform rightUpperArm, rightForearm, rightHand;
	}

	public class FullBodyBipedIK : MonoBehaviour {
		public BipedReferences references = new BipedReferences();
	}

	public class Recoil : MonoBehaviour {
		public bool twoHanded;
		public float magnitude;
		public void Fire(float magnitude) { this.magnitude = magnitude; }
	}
}
