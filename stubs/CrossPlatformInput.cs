// Stand-in for Unity's Standard Assets cross-platform input (UnityStandardAssets.CrossPlatformInput):
// an axis that a touch control has set wins, else the keyboard's (Input.GetAxis).
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput {
	public static class CrossPlatformInputManager {
		static Dictionary<string, float> virtualAxes = new Dictionary<string, float>();

		public static float GetAxis(string name) => virtualAxes.TryGetValue(name, out float v) && v != 0 ? v : Input.GetAxis(name);

		public static void SetAxis(string name, float value) { virtualAxes[name] = value; }
	}
}
