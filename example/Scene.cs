/*
 * Builds the game's world in code when Scene.Load hands Build to SceneManager.LoadScene. Build
 * first makes the inactive Prefabs holder, because BuildUI reads its Row template through the
 * static prefabs field. After that it makes the ground, the player, the camera rig, the UI, the
 * manager objects, then each mission's characters, cars and triggers, the roads and the traffic
 * pool. Small helpers set up the common shapes: plain objects with a position and yaw, UI objects,
 * labels, buttons, bars, box triggers, road strips, cars and rigged characters.
 */
using System;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scene in its plainest form, built in code where Unity would read the scene file: flat
/// ground (top at y = 0, +Z north), the characters, cars, roads, mission objects and the UI canvas.
/// </summary>
public static class Scene {
	/// <summary>
	/// carLayer goes on every car. groundLayer goes on the ground and is the only layer in the
	/// puppets' ground mask.
	/// </summary>
	const int carLayer = 8, groundLayer = 9;
	/// <summary>
	/// Set at the start of Build and read by BuildUI, so BuildUI must run after it.
	/// </summary>
	static Transform prefabs;

	public static void Load() { SceneManager.LoadScene(Build); }

	/// <summary>
	/// Sets only the local position and a turn about Y. A null parent makes the object a root.
	/// </summary>
	static GameObject New(string name, Transform parent, float x = 0, float y = 0, float z = 0, float yaw = 0) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
		return go;
	}

	/// <summary>
	/// UI objects get a RectTransform and a local position but no rotation.
	/// </summary>
	static GameObject UIObject(string name, Transform parent, float x = 0, float y = 0) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static Text Label(string name, Transform parent, string text = "") {
		Text t = UIObject(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// The Image and Button together make the object one that Program's Find accepts by name.
	/// </summary>
	static Button Button(string name, Transform parent, float x = 0, float y = 0) {
		GameObject go = UIObject(name, parent, x, y);
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	/// <summary>
	/// The bar's width is kept in the inner Bar child's sizeDelta.x, and its height is fixed at 20.
	/// The screen printout reads that width under the outer object's name.
	/// </summary>
	static GameObject Bar(string name, Transform parent, float width) {
		GameObject go = UIObject(name, parent);
		UIObject("Background", go.transform).AddComponent<Image>();
		GameObject bar = UIObject("Bar", go.transform);
		bar.AddComponent<Image>();
		((RectTransform)bar.transform).sizeDelta = new Vector2(width, 20);
		return go;
	}

	/// <summary>
	/// The box stands on the ground: it is 4 high with its centre at y = 2. For example, a size of
	/// 10 at (3, 150) covers x -2 to 8 and z 145 to 155.
	/// </summary>
	static GameObject Trigger(string name, Transform parent, float x, float z, float size, bool active = true) {
		GameObject go = New(name, parent, x, 0, z);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 2, 0);
		box.size = new Vector3(size, 4, size);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Builds pairs of vertices 8 apart across x, one pair every 2 along z, with no triangles. For
	/// example, Road(30, -100, 100) has n = 101 and 202 vertices, with x at 26 and 34.
	/// </summary>
	static Mesh Road(float x, float fromZ, float toZ) {
		int n = (int)((toZ - fromZ) / 2) + 1;
		Vector3[] v = new Vector3[n * 2];
		for (int i = 0; i < n; i++) {
			v[i * 2] = new Vector3(x - 4, 0, fromZ + i * 2);
			v[i * 2 + 1] = new Vector3(x + 4, 0, fromZ + i * 2);
		}
		return new Mesh { vertices = v };
	}

	/// <summary>
	/// The box is 2 wide, 1.5 high and 4.5 long, with its centre at 0.75 so it rests on the ground.
	/// topSpeed is in km/h for CarController: 100 is about 27.8 m/s and 40 is about 11.1 m/s. The
	/// VehicleInput starts disabled.
	/// </summary>
	static GameObject Car(string name, Transform parent, float x, float z, float topSpeed, bool traffic = false) {
		GameObject car = New(name, parent, x, 0, z);
		car.tag = "EnterExit";
		car.layer = carLayer;
		car.AddComponent<Rigidbody>();
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.75f, 0);
		box.size = new Vector3(2, 1.5f, 4.5f);
		car.AddComponent<Renderer>().size = box.size;
		car.AddComponent<CarController>().m_Topspeed = topSpeed;
		car.AddComponent<AudioSource>();
		if (traffic) car.AddComponent<TrafficCar>();
		VehicleInput input = car.AddComponent<VehicleInput>();
		input.mobile = true;
		input.enabled = false;
		return car;
	}

	/// <summary>
	/// A character: a root with the Human (bones, right hand holding its weapons) and a PuppetMaster
	/// beside it. Weapons, if any, bring the weapon manager and its IK parts.
	/// </summary>
	static Human Character(string name, float x, float z, float yaw, string tag = "Untagged", bool player = false, params WeaponType[] weapons) {
		// The root holds the position and the tag. The yaw goes on the Human child, so the root
		// itself stays unturned.
		GameObject root = New(name, null, x, 0, z);
		root.tag = tag;
		GameObject go = New("Human", root.transform, 0, 0, 0, yaw);
		go.AddComponent<Rigidbody>();
		CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 0.9f, 0);
		capsule.radius = 0.3f;
		capsule.height = 1.8f;
		go.AddComponent<Renderer>().size = new Vector3(0.6f, 1.8f, 0.6f);
		Animator anim = go.AddComponent<Animator>();
		anim.walkSpeed = 3;
		anim.states = new[] { new[] { "Rifle", "Shot" }, new[] { "FightIdle", "Fight1" }, new[] { "FightIdle", "Fight2" }, new[] { "FightIdle", "Fight3" }, new[] { "Grounded", null } };
		go.AddComponent<NavMeshAgent>();

		// Local bone heights add up along the chain: hips at 1, spine2 at 1.4, head at 1.7. The
		// right hand sits 0.7 to the right of the hips at a height of 1.5, and these offsets turn
		// with the Human's yaw.
		Transform hips = New("mixamorig:Hips", go.transform, 0, 1).transform;
		Transform spine = New("mixamorig:Spine", hips, 0, 0.1f).transform;
		Transform spine1 = New("mixamorig:Spine1", spine, 0, 0.15f).transform;
		Transform spine2 = New("mixamorig:Spine2", spine1, 0, 0.15f).transform;
		Transform head = New("mixamorig:Head", spine2, 0, 0.3f).transform;
		Transform shoulder = New("mixamorig:RightShoulder", spine2, 0.1f, 0.1f).transform;
		Transform arm = New("mixamorig:RightArm", shoulder, 0.1f).transform;
		Transform forearm = New("mixamorig:RightForeArm", arm, 0.25f).transform;
		Transform hand = New("mixamorig:RightHand", forearm, 0.25f).transform;
		Transform leftHand = New("mixamorig:LeftHand", spine2, -0.6f, 0.1f).transform;
		// The punch clips' placeholder: the right hand out ahead of the chest and back in 0.12 s.
		anim.punchBone = hand;
		anim.punchReach = new Vector3(0.1f, 1.4f, 0.7f);
		anim.punchTime = 0.12f;
		Transform leftLeg = New("mixamorig:LeftUpLeg", hips, -0.1f).transform;
		Transform rightLeg = New("mixamorig:RightUpLeg", hips, 0.1f).transform;

		PuppetMaster pm = New("PuppetMaster", root.transform).AddComponent<PuppetMaster>();
		// Muscle 7 is the back.
		pm.muscles = Array.ConvertAll(new[] { hips, leftLeg, rightLeg, leftHand, arm, forearm, head, spine1 }, b => new Muscle { name = b.name, target = b });
		// The mask 1 << 9 = 512 selects groundLayer only.
		pm.gameObject.AddComponent<BehaviourPuppet>().groundLayers = 1 << groundLayer;

		if (weapons.Length > 0) {
			// The models do not depend on the weapons passed in. The player's hand gets Pistol,
			// Rifle and Phone, and everyone else gets a Pistol. Each model has a Muzzle 0.2 ahead
			// of it.
			foreach (string w in player ? new[] { "Pistol", "Rifle", "Phone" } : new[] { "Pistol" }) {
				Transform model = New(w, hand).transform;
				New("Muzzle", model, 0, 0, 0.2f);
			}
			// A 0.15 cube on the right hand, together with PunchTrigger, is the fist that punches
			// hit with.
			BoxCollider fist = hand.gameObject.AddComponent<BoxCollider>();
			fist.size = new Vector3(0.15f, 0.15f, 0.15f);
			hand.gameObject.AddComponent<PunchTrigger>();
			WeaponManager wm = go.AddComponent<WeaponManager>();
			wm.weaponTypes = weapons;
			if (player) go.AddComponent<TargetsManager>(); else go.AddComponent<TargetsManagerAI>();
			go.AddComponent<AimIK>();
			FullBodyBipedIK ik = go.AddComponent<FullBodyBipedIK>();
			ik.references.spine = new[] { spine, spine1 };
			ik.references.rightUpperArm = arm;
			ik.references.rightForearm = forearm;
			ik.references.rightHand = hand;
			go.AddComponent<Recoil>();
			go.AddComponent<AudioSource>();
		}
		// The Human component is added last and is the value returned. Callers that need the root
		// reach it through transform.root.
		if (player) go.AddComponent<Player>();
		return go.AddComponent<Human>();
	}

	static WeaponType Weapon(Weapons type, int ammo) { return new WeaponType { type = type, ammo = ammo }; }

	static void Build() {
		// The holder is deactivated, so the Row template is never active in the hierarchy and
		// never shows as a button on the screen.
		prefabs = New("Prefabs", null).transform;
		prefabs.gameObject.SetActive(false);
		Button row = Button("Row", prefabs);
		Label("Text", row.transform);

		// The box is 4000 wide and 1 deep, centred at y = -0.5, so its top lies at y = 0.
		GameObject ground = New("Ground", null);
		ground.layer = groundLayer;
		BoxCollider groundBox = ground.AddComponent<BoxCollider>();
		groundBox.center = new Vector3(0, -0.5f, 0);
		groundBox.size = new Vector3(4000, 1, 4000);

		// The player starts with only a fist and no ammunition.
		Character("Player", 0, 0, 0, player: true, weapons: Weapon(Weapons.Fist, 0));

		GameObject rig = New("MyCamera", null);
		MyCamera myCamera = rig.AddComponent<MyCamera>();
		myCamera.moveSpeed = 5;
		myCamera.turnSmoothing = 10;
		rig.AddComponent<FPSDisplay>();
		// The camera sits 2 above and 6.5 behind the MyCamera rig.
		GameObject cam = New("Main Camera", rig.transform, 0, 2, -6.5f);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		BuildUI();

		New("Missions", null).AddComponent<Missions>();
		New("Dialog", null).AddComponent<Dialog>();
		New("EnterExitManager", null).AddComponent<EnterExitManager>();
		New("Fight", null).AddComponent<Fight>();
		New("Old", null, -10, 0, -10).AddComponent<Renderer>();
		New("Hospital", null, -20, 0, -20);

		// First mission: Steve stands 20 north of the player and faces south toward him, with Car1
		// just beyond at (3, 32). The Home and Warehouse triggers start inactive.
		Character("Steve", 0, 20, 180);
		GameObject car1 = Car("Car1", null, 3, 32, 100);
		GameObject icons1 = New("1Icons", null);
		Trigger("Home", icons1.transform, -40, 0, 10, false).AddComponent<Trigger>();
		Trigger("Warehouse", icons1.transform, 3, 150, 10, false).AddComponent<Trigger>();
		New("MeetSteve", null).AddComponent<MeetSteve>().car = car1.transform;

		// Second mission: Steve2 and Car2 are near z = 180. The Ammunation trigger at z = 260
		// starts active. The Gangster, tagged Target, carries a pistol with 60 rounds and a fist.
		Character("Steve2", 0, 172, 180);
		GameObject car2 = Car("Car2", null, 3, 184, 100);
		GameObject ammunation = Trigger("Ammunation", null, 3, 260, 10);
		ammunation.AddComponent<Ammunation>();
		Human gangster = Character("Gangster", -6, 275, 180, "Target", false, Weapon(Weapons.Pistol, 60), Weapon(Weapons.Fist, 0));
		gangster.aggressive = true;

		// RoadBlock at z = 340 and Warehouse2 at (15, 460) start inactive under 2Icons.
		GameObject icons2 = New("2Icons", null);
		Trigger roadBlock = Trigger("RoadBlock", icons2.transform, 3, 340, 10, false).AddComponent<Trigger>();
		roadBlock.stopCar = roadBlock.exitCar = roadBlock.blockCar = true;
		Trigger warehouse2 = Trigger("Warehouse2", icons2.transform, 15, 460, 10, false).AddComponent<Trigger>();
		warehouse2.stopCar = warehouse2.exitCar = true;
		// The truck car sits at local zero under its holder, so it stands at (15, 0, 347). The
		// Trucker at x = 19 faces yaw -90, which is toward -X and the truck.
		GameObject truck = New("Truck", null, 15, 0, 347);
		Car("Truck", truck.transform, 0, 0, 100);
		Human trucker = Character("Trucker", 19, 347, -90, "Target");
		GameObject capoBand = New("CapoBand", null, 15, 0, 470);
		capoBand.AddComponent<Renderer>();
		capoBand.SetActive(false);

		GameObject roads = New("Roads", null);
		roads.AddComponent<Roads>();
		roads.AddComponent<Gizmo>();
		GameObject roadObjects = New("Road Objects", roads.transform);
		// Ten overlapping strips, each 200 long, all centred on x = 30. Strip j runs from z = -100
		// + 100j, so strip 9 covers z 800 to 1000.
		for (int j = 0; j < 10; j++) New("Road Object " + j, roadObjects.transform).AddComponent<MeshFilter>().sharedMesh = Road(30, -100 + 100 * j, 100 + 100 * j);
		GameObject lanes = New("Roads", roads.transform);
		// Lane A covers z -100 to 200 and lane B covers z 200 to 500. Only B is given to
		// StealTruck.
		New("A", lanes.transform).AddComponent<MeshFilter>().sharedMesh = Road(30, -100, 200);
		GameObject roadB = New("B", lanes.transform);
		roadB.AddComponent<MeshFilter>().sharedMesh = Road(30, 200, 500);

		StealTruck stealTruck = New("StealTruck", null).AddComponent<StealTruck>();
		stealTruck.car = car2.transform;
		stealTruck.ammunation = ammunation.transform;
		stealTruck.roads = new[] { roadB.transform };
		stealTruck.truck = truck;
		// Character returns the Human on the child, so the trucker's root object is reached
		// through transform.root.
		stealTruck.trucker = trucker.transform.root.gameObject;
		stealTruck.capoBand = capoBand;

		GameObject pool = New("CarsPool", null);
		// Five inactive traffic cars with a 40 km/h top speed, all at the pool's origin.
		for (int i = 1; i <= 5; i++) Car("TrafficCar" + i, pool.transform, 0, 0, 40, true).SetActive(false);
		// The spawn point at (32, 0, -95) lies on the road strip, which spans x 26 to 34, near
		// lane A's start. The Walker stands beside it, facing north.
		New("SpawnPoint", New("TrafficSpawnPoints", null).transform, 32, 0, -95);
		Character("Walker", 30, -95, 0).gameObject.AddComponent<TrafficHuman>();
	}

	static void BuildUI() {
		GameObject canvas = UIObject("Canvas", null);
		Transform c = canvas.transform;
		canvas.AddComponent<UI>();
		WeaponMediaList media = canvas.AddComponent<WeaponMediaList>();
		// Makes one media entry for each value of Weapons, with a sound and a sprite named after
		// that value.
		media.weaponMedia = Array.ConvertAll((Weapons[])Enum.GetValues(typeof(Weapons)), w => new WeaponMedia { type = w, sound = new AudioClip(w.ToString()), img = new Sprite(w.ToString()) });

		Transform texts = UIObject("Texts", c).transform;
		Label("BottomText", texts);
		Label("MissionText", texts).enabled = false;
		// With a width of 150, the screen printout shows "HealthBar: 150".
		Bar("HealthBar", c, 150);
		UIObject("Joystick", c, 200, 200).AddComponent<SimpleJoystick>();

		GameObject shop = UIObject("WeaponShop", c, 960, 700);
		Label("ShopTitle", shop.transform, "Ammunation");
		WeaponShop weaponShop = shop.AddComponent<WeaponShop>();
		// Shop rows are copies of the inactive Row template: a Button with a Text child.
		weaponShop.listItemPrefab = prefabs.Find("Row").gameObject;
		weaponShop.items = new System.Collections.Generic.List<WeaponShopItems> {
			new WeaponShopItems { type = Weapons.Pistol, cost = 300 },
			new WeaponShopItems { type = Weapons.Rifle, cost = 300 } };

		Button weapon = Button("Weapon", c, 100, 1000);
		Label("Ammo", weapon.transform);
		Transform actions = UIObject("ActionButtons", c).transform;
		Button("Buy", actions, 1600, 300);
		Button("Back", actions, 1600, 200);
		Button("Phone", actions, 1800, 600);
		// Unlike the other action buttons, Attack gets an Image and an AttackButton but no Button
		// component.
		GameObject attack = UIObject("Attack", actions, 1700, 200);
		attack.AddComponent<Image>();
		attack.AddComponent<AttackButton>().images = new[] { new Sprite("FistIcon"), new Sprite("GunIcon") };

		// With a width of 0, the indicator is left out of the screen printout until something
		// widens it.
		Bar("Indicator", c, 0);
		Label("HelpText", UIObject("Help", c).transform);
		// The Image starts disabled. The screen printout reports "black screen" only once it is
		// enabled.
		UIObject("BlackScreen", c).AddComponent<Image>().enabled = false;
		Label("Money", c);
		// Radar icons become children of this object, and the screen printout lists each child's
		// anchoredPosition.
		UIObject("MiniMap", c, 1750, 900).AddComponent<MiniMap>();

		Transform carControls = UIObject("CarControls", c).transform;
		foreach (string name in new[] { "Gas", "Brake", "Left", "Right" }) UIObject(name, carControls).AddComponent<MobileInput>();
		Button("EnterExitCar", c, 1800, 800);

		GameObject phoneScreen = UIObject("PhoneScreen", c);
		Transform p = phoneScreen.transform;
		Label("PhoneTitle", UIObject("PhoneMenu", p).transform);
		Phone phone = phoneScreen.AddComponent<Phone>();
		phone.contactsButton = Button("Contacts", p);
		phone.acceptButton = Button("Accept", p);
		phone.declineButton = Button("Decline", p);
		phone.callText = Label("CallText", p);
		// Only Contacts starts visible. Accept, Decline and the call text stay hidden until a
		// call.
		phone.acceptButton.gameObject.SetActive(false);
		phone.declineButton.gameObject.SetActive(false);
		phone.callText.gameObject.SetActive(false);
		phone.listItem = prefabs.Find("Row").gameObject;

		// Marker and Blood are roots at the origin. The screen printout reports Marker's parent
		// and position.
		New("Marker", null);
		New("Blood", null).AddComponent<ParticleSystem>();
	}
}
