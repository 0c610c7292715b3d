/*
 * Base weapon type and melee. Weapon ties a weapon to its WeaponManager, finds its model under the
 * hand by class name and keeps the player's HUD in step, while subclasses start attacks in
 * BeforeAttack. Fist turns toward a target and plays one of three punch animations in turn.
 * PunchTrigger, placed on body parts, deals the actual damage from collision force while the
 * manager flags an attack.
 */
using UnityEngine;
using System.Collections;
using RootMotion.FinalIK;

public abstract class Weapon {
	public WeaponManager wm;
	protected Transform t;
	public string name;
	protected int ammo;
	public float range = 1;
	public AudioClip sound;

	public virtual void Init(WeaponManager wm, int ammo) {
		this.wm = wm;
		this.ammo = ammo;

		// The runtime class name serves as the weapon name that keys the sound, the HUD image and
		// the model lookup.
		name = GetType().ToString();
		sound = UI.weaponMediaList.GetSound(name);

		// Fist has no model, so its t stays null and showing or hiding skips it.
		if (name != "Fist") {
			for (int i = 0; i < wm.weaponRoot.childCount; i++) {
				Transform _t = wm.weaponRoot.GetChild(i);
				if (_t.name == name) {
					t = _t;
					// Models start hidden until InitWeapon equips them.
					t.gameObject.SetActive(false);
					break;
				}
			}
		}
	}

	public virtual void InitWeapon() {
		if (t != null) {
			t.gameObject.SetActive(true);
		}
		if (!wm.human.ai) {
			UI.UpdateWeaponImg(name);
			AttackButton.ChangeImage(name == "Fist" ? 0 : 1);
			UpdateAmmo();
		}
	}

	public virtual void HideWeapon() {
		if (t != null) {
			t.gameObject.SetActive(false);
		}
	}

	protected virtual void UpdateAmmo() {
		// Weapons without ammo clear the counter; FireWeapon overrides this to show its counts.
		UI.UpdateAmmo(string.Empty);
	}

	public abstract IEnumerator BeforeAttack();
}

public class Fist : Weapon {
	Quaternion rot;
	int n = 1;

	public override IEnumerator BeforeAttack() {
		wm.isAttack = true;
		Human target = wm.tm.GetTarget(this.range);
		if (target != null) {
			rot = Quaternion.LookRotation(target.t.position - wm.t.position);
			// Zeroing x and z leaves only the y and w parts, a turn about the vertical axis, so
			// the body turns without tilting.
			rot.x = rot.z = 0;
			wm.t.rotation = rot;
			// The player always punches; an AI punches only when target.Unpinned() is false.
			if (!wm.human.ai || !target.Unpinned()) {
				wm.human.anim.SetTrigger("Fight" + n);
			}
		} else {
			wm.human.anim.SetTrigger("Fight" + n);
		}
		// An AI waits 3 seconds between punches, the player 0.7.
		yield return new WaitForSeconds(wm.human.ai ? 3 : 0.7f);
		wm.isAttack = false;
		// Cycles the trigger names Fight1, Fight2, Fight3 and back to Fight1.
		n = n < 3 ? ++n : 1;
	}
}

public class PunchTrigger : MonoBehaviour {
	Human human, target;
	float magnitude;

	void Awake() {
		human = transform.root.GetComponentInChildren<Human>();
	}

	void OnCollisionEnter(Collision col) {
		// A hit counts only during a flagged attack and at most once per second per attacker,
		// tracked through lastHit.
		if (human.wm.isAttack && (Time.time - 1) > human.wm.lastHit) {
			// Accepts colliders named Human or containing mixamorig, except those containing Hand.
			if (col.transform.name == "Human" || col.transform.name.IndexOf("mixamorig") != -1) {
				if (col.transform.name.IndexOf("Hand") < 0) {
					// Needs relative speed plus impulse above 10; damage is 1.5 times that,
					// truncated, so 12 deals 18.
					if ((magnitude = col.relativeVelocity.magnitude + col.impulse.magnitude) > 10) {
						// The struck Human is found under the root of the collider that was hit.
						target = col.transform.root.GetComponentInChildren<Human>();
						target.ReceiveDamage(human, (int)(magnitude * 1.5f), "Fist", col.transform);

						human.wm.lastHit = Time.time;
					}
				}
			}
		}
	}
}

/// <summary>
/// The weapon kinds; each name is the name of its weapon class.
/// </summary>
public enum Weapons {
	Fist,
	Pistol,
	Rifle
}
