/*
 * Gets a weapon's sound or sprite by matching the given string against the Weapons enum name of
 * each entry.
 */
using UnityEngine;
using System;

public class WeaponMediaList : MonoBehaviour
{
	public WeaponMedia[] weaponMedia;

	public AudioClip GetSound(string name)
	{
		return Find(name).sound;
	}
	public Sprite GetImg(string name)
	{
		return Find(name).img;
	}

	private WeaponMedia Find(string name)
	{
		return Array.Find<WeaponMedia>(weaponMedia, el => el.type.ToString() == name);
	}
}

[Serializable]
public class WeaponMedia
{
	public Weapons type;
	public AudioClip sound;
	public Sprite img;
}
