/*
 * Firearm behaviour for the weapon system. FireWeapon tracks magazine and reserve ammo, the aim
 * bones and a timed fire loop, while Pistol and Rifle supply their stats, their aim bones and how
 * aiming blends in and out. A shot cycle begins in a subclass's BeforeAttack, which aims and then
 * starts Attack. Attack fires once per delay while the shooter can attack and a target is in
 * range, then hands over to Reload when the magazine empties or to AfterAttack when firing stops.
 * Reload refills from the reserve and restarts BeforeAttack if attacking is still allowed.
 * Subclasses must set their stats and bonesCount before calling base Init, because Init sizes the
 * magazine and the bone array from them.
 */
using UnityEngine;
using System.Collections;
using RootMotion.FinalIK;

public abstract class FireWeapon : Weapon {
	#region variables

	protected int minDamage, maxDamage;
	/// <summary>
	/// charger is the magazine size and inCharger the rounds loaded now; the inherited ammo counts
	/// only the reserve outside the magazine.
	/// </summary>
	protected int charger;
	protected int inCharger;

	//delays
	protected float delay;
	/// <summary>
	/// Built once in Init from delay and reused for every shot.
	/// </summary>
	WaitForSeconds attackDelay;
	WaitForSeconds reloadDelay = new WaitForSeconds(1);

	//fbbik - for rotation gun
	protected int bonesCount;
	/// <summary>
	/// Handed to the aim solver; base Init creates the entries and each subclass fills in their
	/// transforms afterwards.
	/// </summary>
	protected IKSolver.Bone[] bones;

	/// <summary>
	/// Set by Prepare and by each pass of Attack, so both work on the most recent target.
	/// </summary>
	protected Human target;

	#endregion variables

	#region functions

	public override void Init(WeaponManager wm, int ammo) {
		// A starting count of zero or less is replaced by one magazine. For example, a pistol
		// given 0 receives 9, loads all 9 and keeps 0 in reserve.
		base.Init(wm, ammo > 0 ? ammo : charger);

		// Loads at most one magazine from the total. A rifle given 45 loads 30 and keeps 15 in
		// reserve.
		inCharger = Mathf.Min(this.ammo, charger);
		this.ammo -= inCharger;

		attackDelay = new WaitForSeconds(delay);

		bones = new IKSolver.Bone[bonesCount];
		for (int i = 0; i < bonesCount; i++) {
			bones[i] = new IKSolver.Bone();
		}
	}

	public override void InitWeapon() {
		base.InitWeapon();

		// Aims with the first child of the model found in Init, so each gun model needs such a
		// child.
		wm.aim.solver.bones = bones;
		wm.aim.enabled = true;

		wm.aim.solver.transform = t.GetChild(0);
	}

	public virtual IEnumerator Attack() {
		// The assignment refreshes target before every shot. The loop stops when onlyAim is set,
		// the shooter dies, the attack button is released or no target remains in range.
		while (!wm.onlyAim && CanAttack() && (target = wm.tm.GetTarget(range)) != null) {
			wm.aim.solver.target = target.targetMuscle.target;
			// Integer Random.Range excludes its upper bound, so the pistol's 15 and 25 deal 15 to
			// 24.
			target.ReceiveDamage(wm.human, Random.Range(minDamage, maxDamage), name, null);

			wm.audioSource.PlayOneShot(sound);

			wm.recoil.Fire(1f);

			inCharger -= 1;
			// Only the player has an ammo counter on the HUD.
			if (!wm.human.ai) {
				UpdateAmmo();
			}

			// When the last round is fired, Reload takes over and this coroutine ends without the
			// cleanup below; Reload drops the aim weight itself.
			if (inCharger > 0) {
				yield return attackDelay;
			} else {
				wm.StartCoroutine(Reload());
				yield break;
			}
		}

		// Keeps aiming while onlyAim is set, then clears the aim target and lets the subclass
		// blend out.
		yield return new WaitWhile(() => wm.onlyAim);

		wm.aim.solver.target = null;
		wm.StartCoroutine(AfterAttack());
	}

	public abstract IEnumerator AfterAttack();

	public IEnumerator Reload() {
		// An empty reserve means the gun is spent. It is dropped from the inventory, and
		// AfterAttack still runs so isAttack gets cleared.
		if (ammo == 0) {
			wm.RemoveWeapon();
			wm.StartCoroutine(AfterAttack());
			yield break;
		}

		wm.aim.solver.SetIKPositionWeight(0);
		wm.human.anim.SetBool("Shot", false);
		wm.human.anim.SetTrigger("Reload");
		// Takes a whole magazine from reserve, or what remains when less is left.
		inCharger = Mathf.Min(ammo, charger);
		ammo -= inCharger;
		yield return reloadDelay;
		// isAttack stays true through the one-second wait, so WeaponManager.Attack cannot start a
		// shot during a reload.
		wm.isAttack = false;

		if (CanAttack()) {
			wm.StartCoroutine(BeforeAttack());
		}
	}

	public bool Prepare() {
		// Aims at the target's root transform first; Attack later switches to its target muscle.
		if ((target = wm.tm.GetTarget(range)) != null) {
			wm.aim.solver.target = target.t;
			return true;
		}
		return false;
	}

	public string GetAmmoString() {
		// Shows the reserve first and then the loaded rounds, for example "15 / 30".
		return string.Format("{0} / {1}", ammo, inCharger);
    }

	public void AddAmmo() {
		// Buying an owned gun adds one magazine's worth to the reserve.
		ammo += charger;
		UpdateAmmo();
	}

	protected override void UpdateAmmo() {
		UI.UpdateAmmo(GetAmmoString());
	}

	bool CanAttack() {
		// AI shooters fire whenever they are alive; the player must also hold the attack button.
		return wm.human.hp > 0 && (wm.human.ai || AttackButton.pressed);
	}

	#endregion functions
}

/// <summary>
/// One-handed gun that aims with the chain from shoulder to hand and blends the aim weight in and
/// out smoothly.
/// </summary>
public class Pistol : FireWeapon {
	public override void Init(WeaponManager wm, int ammo) {
		//set parametres
		range = 25;
		minDamage = 15;
		maxDamage = 25;
		charger = 9;
		delay = 0.5f;
		bonesCount = 4;
		// Stats must be set before this call, which sizes bones from bonesCount and the magazine
		// from charger.
		base.Init(wm, ammo);

		//initialized bones
		bones[0].transform = wm.fbbik.references.spine[1].GetChild(0).Find("mixamorig:RightShoulder");
		bones[1].transform = wm.fbbik.references.rightUpperArm;
		bones[2].transform = wm.fbbik.references.rightForearm;
		bones[3].transform = wm.fbbik.references.rightHand;
    }

	public override void InitWeapon() {
		// The recoil mode is set before the base class enables aiming.
		wm.recoil.twoHanded = false;

		base.InitWeapon();
	}

	#region Attack
	public override IEnumerator BeforeAttack() {
		if (Prepare()) {
			if (wm.human.anim.GetCurrentAnimatorStateInfo(0).IsName("FightIdle")) {
				wm.human.anim.SetFloat("Forward", 0.011f);
			}

			// Set before the blend, so further presses are ignored while the aim is still moving
			// in.
			wm.isAttack = true;

			float cur = 0, vel = 0;

			// SmoothDamp with 0.1 s smoothing only approaches 1, so the loop stops at 0.99 after
			// several frames.
			while (cur < 0.99f) {
				cur = Mathf.SmoothDamp(cur, 1, ref vel, 0.1f);
				wm.aim.solver.SetIKPositionWeight(cur);
				yield return null;
			}

			wm.StartCoroutine(Attack());
		}
	}

	public override IEnumerator AfterAttack() {
		float cur = 1, vel = 0;
		// Mirrors the blend-in: the loop stops once the weight falls to 0.01, and only then is a
		// new attack allowed.
		while (cur > 0.01f) {
			cur = Mathf.SmoothDamp(cur, 0, ref vel, 0.1f);
			wm.aim.solver.SetIKPositionWeight(cur);
			yield return null;
		}
		wm.isAttack = false;
	}
	#endregion Attack
}

/// <summary>
/// Two-handed gun aimed by turning two spine bones. It waits for the Rifle animator state and then
/// aims at full weight at once.
/// </summary>
public class Rifle : FireWeapon {
	public override void Init(WeaponManager wm, int ammo) {
		//set parametres
		range = 30;
		minDamage = 10;
		maxDamage = 20;
		charger = 30;
		delay = 0.2f;
		bonesCount = 2;
		base.Init(wm, ammo);

		//initialized bones
		bones[0].transform = wm.fbbik.references.spine[0];
		bones[1].transform = wm.fbbik.references.spine[1];
	}

	public override void InitWeapon() {
		wm.recoil.twoHanded = true;

		base.InitWeapon();
	}

	#region Attack

	public override IEnumerator BeforeAttack() {
		if (Prepare()) {
			wm.isAttack = true;

			wm.human.anim.SetBool("Shot", true);

			while (!wm.human.anim.GetCurrentAnimatorStateInfo(0).IsName("Rifle")) yield return null;

			wm.aim.solver.SetIKPositionWeight(1);

			wm.StartCoroutine(Attack());
		}
	}

	public override IEnumerator AfterAttack() {
		// Resets aim, animation and attack state in a single frame, unlike the pistol's gradual
		// blend.
		wm.aim.solver.SetIKPositionWeight(0);
		wm.human.anim.SetBool("Shot", false);
		wm.isAttack = false;
		yield break;
	}
	#endregion Attack
}
