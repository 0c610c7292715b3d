/*
 * Drives the player's weapons: the Ammunation shop, weapon switching, fist, pistol and rifle
 * attacks, reloads, and fights with the gangster that end in death and a respawn. OpenShop adds
 * money and places the player at the shop so that it opens. Ammo prints as reserve / loaded, so a
 * bought pistol starts at 0 / 9, and a second purchase adds 9 to the reserve.
 */
using System.Linq;
using System.Text.RegularExpressions;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest {
	static WeaponManager Weapons => Player.human.wm;

	/// <summary>
	/// The shop opens only when the player stands at (3, 258), and the 0.1 s wait gives it a frame
	/// to open.
	/// </summary>
	void OpenShop(int money) {
		Play("wait 2");
		Player.AddMoney(money);
		PlacePlayer(3, 258, 0);
		Play("wait 0.1");
	}

	[Fact]
	public void TheShopOpensAtTheAmmunationSellsWeaponsAndCloses() {
		OpenShop(1000);
		string o = Play("screen");
		Assert.Contains("  Text: Pistol\n  Text: 300$\n  Text: Rifle\n  Text: 300$", o);
		o = Play("tap Pistol", "tap Buy");
		// Each pistol costs 300$: 1000 falls to 700, then to 400, and the second purchase fills
		// the reserve to 9 / 9.
		Assert.Contains("Ammo: 0 / 9", o);
		Assert.Contains("Money: 700$", o);
		o = Play("tap Pistol", "tap Buy");
		Assert.Contains("Ammo: 9 / 9", o);
		Assert.Contains("Money: 400$", o);
		// Back closes the shop. Walking to z 240 and returning opens it again.
		Assert.DoesNotContain("Text: Pistol", Play("tap Back", "wait 0.1", "screen"));
		PlacePlayer(3, 240, 0);
		Play("wait 0.1");
		PlacePlayer(3, 258, 0);
		Assert.Contains("  Text: Pistol\n  Text: 300$\n  Text: Rifle", Play("wait 0.1", "screen"));
	}

	[Fact]
	public void BuyingWithNoRowSelectedPrintsTheErrorAndTheGameGoesOn() {
		OpenShop(300);
		// Buy with no row selected throws a NullReferenceException that is printed, and play goes
		// on with the money unchanged. Afterwards the last row tapped, Pistol, is the one that is
		// bought.
		Assert.StartsWith("NullReferenceException: ", Play("tap Buy"));
		Assert.Contains("  Money: 300$", Play("wait 1", "screen"));
		Assert.Contains("Ammo: 0 / 9", Play("tap Rifle", "tap Pistol", "tap Buy"));
	}

	[Fact]
	public void BuyIsRefusedUnder300() {
		OpenShop(299);
		// With 299 the purchase prints no Money line and no pistol is added.
		Assert.DoesNotContain("Money", Play("tap Pistol", "tap Buy"));
		Assert.False(Weapons.HasWeapon("Pistol"));
	}

	[Fact]
	public void TheWeaponButtonSwitchesWeaponsAndTheFistPunches() {
		Play("wait 2");
		Weapons.AddWeapon("Pistol");
		Assert.Contains("Ammo: 0 / 9", Play("tap Weapon"));
		// The Weapon button cycles the weapons: one tap from the fist gives the pistol, and the
		// next tap gives the fist again.
		Assert.Equal("Pistol", GameObject.Find("Weapon").GetComponent<Image>().sprite.name);
		Assert.Equal("GunIcon", GameObject.Find("Attack").GetComponent<Image>().sprite.name);
		Play("tap Weapon");
		Assert.Equal("FistIcon", GameObject.Find("Attack").GetComponent<Image>().sprite.name);

		Human gangster = HumanOf("Gangster");
		PlacePlayer(-5.6f, 274.4f, 0);
		Assert.Contains("sound: Fist", Play("press Attack", "wait 0.2", "release Attack"));
		Assert.True(Player.human.anim.GetCurrentAnimatorStateInfo(0).IsName("FightIdle"));
		// A punch's strength is over 10, and its damage 1.5 times that.
		Assert.InRange(gangster.hp, 70, 84);
		Assert.Same(Player.t, gangster.target);
	}

	[Fact]
	public void ThePistolShootsTheTargetAheadReloadsAndIsDroppedWhenEmpty() {
		Play("wait 2");
		Human gangster = HumanOf("Gangster");
		gangster.hp = 1000;
		// The gangster gets a large hp pool and no aggression, so the pistol can empty without the
		// fight ending.
		gangster.aggressive = false;
		Weapons.BuyWeapon("Pistol");
		Weapons.BuyWeapon("Pistol");
		PlacePlayer(-6, 260, 0);
		string o = Play("press Attack", "wait 12", "release Attack");
		// Two purchases give 9 loaded and 9 in reserve, 18 shots in all. The trace runs 9 / 8
		// after the first shot, 0 / 8 after the reload, then 0 / 0, and at that point the pistol
		// is dropped.
		Assert.Equal(18, Regex.Matches(o, "sound: Pistol").Count);
		Assert.Contains("Ammo: 9 / 8\nsound: Pistol", o);
		Assert.Contains("Ammo: 0 / 8", o);
		Assert.Contains("Ammo: 0 / 0", o);
		// Each shot deals 15 to 24 damage: 1000 − 18 × 24 = 568 and 1000 − 18 × 15 = 730.
		Assert.InRange(gangster.hp, 1000 - 18 * 24, 1000 - 18 * 15);
		Assert.False(Weapons.HasWeapon("Pistol"));
		Assert.Equal("Fist", GameObject.Find("Weapon").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void TheRifleFiresOnceTheAnimatorIsInTheRifleState() {
		Play("wait 2");
		Weapons.BuyWeapon("Rifle");
		PlacePlayer(-6, 260, 0);
		string o = Play("press Attack", "wait 1");
		// Holding Attack for a second brings the animator into its Rifle state and fires. After
		// release, the Shot parameter falls back to 0.
		Assert.True(Player.human.anim.GetCurrentAnimatorStateInfo(0).IsName("Rifle"));
		Assert.Contains("Ammo: 0 / 25", o);
		Assert.Contains("sound: Rifle", o);
		Play("release Attack", "wait 0.5");
		Assert.Equal(0, Player.human.anim.GetFloat("Shot"));
	}

	[Fact]
	public void AReloadTakesWhatRemainsOfTheReserve() {
		Play("wait 2");
		Pistol pistol = new Pistol();
		// Init with 20 rounds loads 9 and keeps 11 in reserve. MoveNext runs the Reload coroutine
		// to its first yield. The first reload reloads 9 from the reserve, giving 2 / 9, and the
		// second takes the last 2, giving 0 / 2.
		pistol.Init(Weapons, 20);
		Assert.Equal("11 / 9", pistol.GetAmmoString());
		pistol.Reload().MoveNext();
		Assert.Equal("2 / 9", pistol.GetAmmoString());
		pistol.Reload().MoveNext();
		Assert.Equal("0 / 2", pistol.GetAmmoString());
	}

	[Fact]
	public void TheGangsterFightsBackAndTheDeadPlayerComesBackAtTheHospital() {
		Play("wait 2");
		Weapons.BuyWeapon("Pistol");
		PlacePlayer(-6, 260, 0);
		Play("press Attack", "wait 0.6", "release Attack");
		Assert.Same(Player.t, HumanOf("Gangster").target);
		// Waiting goes on one second at a time, up to 60 seconds, until the gangster has killed
		// the player.
		for (int i = 0; i < 60 && Player.human.hp > 0; i++) Play("wait 1");
		Assert.True(Player.human.hp <= 0);
		Assert.Equal(PuppetMaster.State.Dead, Player.human.pm.state);
		Assert.Contains("  black screen", Play("wait 2.1", "screen"));
		// After 2.1 s the player is back at (-35, 0, -20) with 100 hp and a living puppet, still
		// under the black screen, which lifts 2 seconds later.
		Assert.Equal(new Vector3(-35, 0, -20), Player.t.position);
		Assert.Equal(100, Player.human.hp);
		Assert.Equal(PuppetMaster.State.Alive, Player.human.pm.state);
		string back = Play("wait 2", "screen");
		Assert.DoesNotContain("black screen", back);
		Assert.Contains("  HealthBar: 150", back);
	}

	[Fact]
	public void AnAIDiesAtZeroHpForGoodAndSteveCannotDie() {
		Play("wait 2");
		Human gangster = HumanOf("Gangster"), steve = HumanOf("Steve");
		// 100 damage kills the gangster for good, while Steve keeps his 100 hp even after 1000
		// damage.
		gangster.ReceiveDamage(Player.human, 100, "Pistol");
		Play("wait 5");
		Assert.Equal(PuppetMaster.State.Dead, gangster.pm.state);
		steve.ReceiveDamage(Player.human, 1000, "Pistol");
		Assert.Equal(100, steve.hp);
	}
}
