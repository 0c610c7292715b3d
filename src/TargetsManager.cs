/*
 * Target lookup for weapons. The base version searches the Humans under objects tagged Target for
 * a living one within range and inside a 45-degree cone ahead. The AI version returns only the
 * player, when the player is alive and within range, and does not check facing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetsManager : MonoBehaviour {
	protected Transform t;
	List<Human> targets = new List<Human>();
	
	void Awake () {
		t = transform;
		GameObject[] targetsGO = GameObject.FindGameObjectsWithTag("Target");
		for (int i = 0; i < targetsGO.Length; i++) {
			targets.Add(targetsGO[i].GetComponentInChildren<Human>());
		}
	}

	public virtual Human GetTarget(float range) {
		// List.Find returns the first match in tag-search order, not the nearest, and null when
		// none qualifies.
		return targets.Find((Human el) => el.hp > 0 && Vector3.Distance(t.position, el.t.position) < range && Vector3.Angle(el.t.position - t.position, t.forward) < 45);
	}
}

public class TargetsManagerAI : TargetsManager {
	public override Human GetTarget(float range) {
		return Player.human.hp > 0 && Vector3.Distance(t.position, Player.t.position) <= range ? Player.human : null;
	}
}
