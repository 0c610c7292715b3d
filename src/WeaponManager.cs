/*
 * Per-character weapon inventory. Awake collects the components weapons use, and Start creates one
 * Weapon per configured WeaponType by reflection on the enum name and equips the first. Weapons
 * call back into it for targets, aim, recoil and sound. It switches, removes and buys weapons
 * while keeping currentWeapon and currentWeaponInd on the same list entry. The isAttack flag is
 * shared with the weapons so a new attack does not begin while one is running.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using RootMotion.FinalIK;

public class WeaponManager : MonoBehaviour
{
		
	[HideInInspector]
	public Transform t;
	[HideInInspector]
	public Human human;
	[HideInInspector]
	public TargetsManager tm;

	public WeaponType[] weaponTypes;

	[HideInInspector]
	public AimIK aim;
	[HideInInspector]
	public FullBodyBipedIK fbbik;
	[HideInInspector]
	public Recoil recoil;
	[HideInInspector]
	public AudioSource audioSource;
	[HideInInspector]
	public Transform weaponRoot;

	[HideInInspector]
	public bool isAttack;
	[HideInInspector]
	public float lastHit;

	[HideInInspector]
	public bool onlyAim;

	private Weapon currentWeapon;
	private int currentWeaponInd;
	private List<Weapon> weapon = new List<Weapon>();

	private void Awake()
	{
		t = transform;
		human = GetComponent<Human>();
		tm = GetComponent<TargetsManager>();
		aim = GetComponent<AimIK>();
		fbbik = GetComponent<FullBodyBipedIK>();
		recoil = GetComponent<Recoil>();
		audioSource = GetComponent<AudioSource>();

		// Weapon models are looked up among the right hand's children.
		weaponRoot = fbbik.references.rightHand;
	}

	private void Start()
	{
		for(int i = 0; i < weaponTypes.Length; i++)
		{
			// Type.GetType on the enum value's name needs a class with exactly that name.
			weapon.Add((Weapon)Activator.CreateInstance(Type.GetType(weaponTypes[i].type.ToString())));
			weapon[i].Init(this, weaponTypes[i].ammo);
		}

		// currentWeaponInd starts at 0, so the first configured weapon is equipped; an empty
		// weaponTypes array throws here.
		currentWeapon = weapon[currentWeaponInd];
		currentWeapon.InitWeapon();
	}
	private Weapon GetByName(string name)
	{
		return weapon.Find(el => el.name == name);
	}
	public void NextWeapon()
	{
		currentWeapon.HideWeapon();
		// Wraps from the last weapon back to the first: with three weapons, index 2 goes to 0.
		currentWeaponInd = currentWeaponInd < weapon.Count - 1 ? currentWeaponInd+1 : 0;
		currentWeapon = weapon[currentWeaponInd];
		currentWeapon.InitWeapon();
	}
	public void RemoveWeapon()
	{
		// The next weapon is shown before the old one is removed, and the index then follows it.
		Weapon w = currentWeapon;
		// With [Fist, Pistol, Rifle] at index 1, removing Pistol equips Rifle at 2, then drops
		// Pistol, and the index becomes 1 for Rifle.
		NextWeapon();
		weapon.Remove(w);
		currentWeaponInd = weapon.IndexOf(currentWeapon);
	}
	public void Attack()
	{
		// Ignored while an attack, aim blend or reload is still running.
		if(isAttack) return;
		StartCoroutine(currentWeapon.BeforeAttack());
	}
	public float GetRange()
	{
		return currentWeapon.range;
	}
	public void PlaySound()
	{
		audioSource.PlayOneShot(currentWeapon.sound);
	}
	public void BuyWeapon(string name)
	{
		var w = GetByName(name);
		// The cast requires an already owned weapon to be a FireWeapon.
		if(w != null)
			((FireWeapon)w).AddAmmo();
		else{
			// A newly added weapon starts with 0 ammo, which FireWeapon.Init turns into one full
			// magazine.
			AddWeapon(name);
			w = GetByName(name);
		}
		// Steps through with NextWeapon until the bought weapon is equipped, showing and hiding
		// the weapons in between.
		while(w != currentWeapon) 
			NextWeapon();
	}

	public bool HasWeapon(string name)
	{
		return weapon.Find(el => el.name == name) != null;
	}

	public void AddWeapon(string name)
	{
		
		weapon.Add((Weapon)Activator.CreateInstance(Type.GetType(name)));
		weapon[weapon.Count-1].Init(this, 0);
	}
}

[Serializable]
public class WeaponType
{
	/// <summary>
	/// Inspector entry. type picks the class and ammo the starting count; for guns, 0 or less means
	/// one magazine.
	/// </summary>
	public Weapons type;
	public int ammo;
}
