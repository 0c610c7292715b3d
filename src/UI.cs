/*
 * HUD for the game. UI caches its panels, buttons and effects into statics in Awake, so other code
 * drives them through static methods without a reference; Awake must run before any of them are
 * used. CarControls wraps the four driving inputs. Start runs the opening sequence: it hides the
 * HUD for a second, shows it, starts ads, then shows two timed help hints one after another before
 * starting the first mission and hinting at the phone. The hints are chained through the shared
 * helpEnded flag that CShowHelp sets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;
using AppodealAds.Unity.Api;

/// <summary>
/// Finds the CarControls object by name and hides it. The object must be active when this runs,
/// because GameObject.Find skips inactive objects.
/// </summary>
public class CarControls {
	public MobileInput gas, brake;
	public MobileInput left, right;
	GameObject go;

	public CarControls() {
		go = GameObject.Find("CarControls");
		gas = go.transform.Find("Gas").GetComponent<MobileInput>();
		brake = go.transform.Find("Brake").GetComponent<MobileInput>();
		left = go.transform.Find("Left").GetComponent<MobileInput>();
		right = go.transform.Find("Right").GetComponent<MobileInput>();
		go.SetActive(false);
	}

	public void SetActive(bool v) {
		go.SetActive(v);
	}
}

public class UI : MonoBehaviour {
	public static UI self;
	public static Text bottomText, missionCompletedText;
	static GameObject actionButtons, weapon;
	static GameObject healthbar;
	static RectTransform healthbarRT;
	public static SimpleJoystick joystick;
	public static CarControls carControls;
	static Image weaponImg;
	static Text ammo;
	public static GameObject buyButtonGO;
	public static Button buyButton;
	public static GameObject backButtonGO;
	public static Button backButton;
	public static WeaponShop weaponShop;
	public static WeaponMediaList weaponMediaList;
	static GameObject indicator;
	static RectTransform indicatorRT;
	static GameObject help;
	static Text helpText;
	static Transform bloodT;
	static ParticleSystem blood;
	public static GameObject phoneButtonGO;
	public static Button phoneButton;
	static GameObject marker;
	static Transform markerT;
	static Image blackScreen;
	static Text money;
	public static bool helpEnded;
	Transform t;

	void Awake() {
		self = this;
		t = transform;
		// top
		Transform texts = t.Find("Texts");
		bottomText = texts.GetChild(0).GetComponent<Text>();
		missionCompletedText = texts.GetChild(1).GetComponent<Text>();
		healthbar = t.Find("HealthBar").gameObject;
		// The bar's second child is the fill whose width UpdateHealthBar sets.
		healthbarRT = healthbar.transform.GetChild(1).GetComponent<RectTransform>();
		// left
		joystick = t.Find("Joystick").GetComponent<SimpleJoystick>();
		// center
		weaponShop = t.Find("WeaponShop").GetComponent<WeaponShop>();
		weaponMediaList = GetComponent<WeaponMediaList>();
		// Blood and Marker are found anywhere in the scene by name, not under the HUD.
		bloodT = GameObject.Find("Blood").transform;
		blood = bloodT.GetComponent<ParticleSystem>();
		// bottom - left
		weapon = t.Find("Weapon").gameObject;
		ammo = weapon.transform.GetChild(0).GetComponent<Text>();
		weaponImg = weapon.GetComponent<Image>();
		// Tapping the weapon icon cycles through the player's weapons.
		weapon.GetComponent<Button>().onClick.AddListener(delegate { Player.human.wm.NextWeapon(); });
		// bottom - right
		actionButtons = t.Find("ActionButtons").gameObject;
		buyButtonGO = actionButtons.transform.Find("Buy").gameObject;
		buyButton = buyButtonGO.GetComponent<Button>();
		buyButton.onClick.AddListener(delegate {
			// A purchase costs 300. With exactly 300 it still goes through and leaves 0.
			if (Player.money - 300 >= 0) {
				Player.human.wm.BuyWeapon(weaponShop.selected.name);
				weaponShop.selected.Select();
				Player.AddMoney(-300);
			}
		});
		backButtonGO = actionButtons.transform.Find("Back").gameObject;
		backButton = backButtonGO.GetComponent<Button>();
		backButton.onClick.AddListener(delegate { ShowWeaponShop(false); });
		phoneButtonGO = actionButtons.transform.Find("Phone").gameObject;
		phoneButton = phoneButtonGO.GetComponent<Button>();

		indicator = t.Find("Indicator").gameObject;
		indicatorRT = indicator.transform.GetChild(1).GetComponent<RectTransform>();

		help= t.Find("Help").gameObject;
		helpText = help.GetComponentInChildren<Text>();

		marker = GameObject.Find("Marker");
		markerT = marker.transform;

		blackScreen = t.Find("BlackScreen").GetComponent<Image>();

		money = t.Find("Money").GetComponent<Text>();

		// initialization
		buyButtonGO.SetActive(false);
		backButtonGO.SetActive(false);
		phoneButtonGO.SetActive(false);
		marker.SetActive(false);
		help.SetActive(false);
		ShowIndicator(false);
		// Built last; the CarControls constructor hides the driving buttons.
		carControls = new CarControls();
	}

	IEnumerator Start() {
		UpdateMoney();
		ShowWeaponShop(false);
		Show(false);
		yield return new WaitForSeconds(1);
		Show(true);
		Appodeal.initialize("YOUR_APPODEAL_APP_KEY", 133);
		Appodeal.show(8);
		yield return new WaitForSeconds(1);
		self.ShowHelp(Tools.t("Для управления персонажем коснитесь левого нижнего угла экрана", "Touch the lower left corner of the screen to move Entony"));
		// StartCoroutine runs CShowHelp up to its first wait immediately, clearing helpEnded
		// before this check, so each wait lasts until the current hint closes.
		yield return new WaitUntil(() => helpEnded);
		self.ShowHelp(Tools.t("Для вращения камеры коснитесь правой части экрана", "Touch the right side of the screen to rotate the camera"));
		yield return new WaitUntil(() => helpEnded);
		Missions.currentMission = 0;
		yield return new WaitForSeconds(2);
		self.ShowHelp(Tools.t("Нажмите на иконку телефона, чтобы ответить на звонок", "Tap the 'Phone' icon to answer the phone"));
	}

	public static void UpdateWeaponImg(string name) {
		weaponImg.sprite = weaponMediaList.GetImg(name);
	}

	public static void UpdateAmmo(string _ammo) {
		ammo.text = _ammo;
	}

	public static void UpdateHealthBar(int hp) {
		// Width is 1.5 units per hit point, so 100 hp gives a bar 150 wide.
		healthbarRT.sizeDelta = new Vector2(hp * 1.5f, 20);
	}

	public static void SetControls(bool v, bool setPause = false, bool dialog = false) {
		joystick.SetActive(v, dialog);
		AttackButton.Show(v);
	}

	public static void ShowBanner() {
		Appodeal.show(129);
	}

	public static void ShowWeaponShop(bool v = true) {
		weaponShop.SetActive(v);
		buyButtonGO.SetActive(v);
		backButtonGO.SetActive(v);
	}

	public static void ShowIndicator(bool v = true) {
		indicator.SetActive(v);
	}

	public static void SetIndicator(float v) {
		indicatorRT.sizeDelta = new Vector2(v, 15);
	}

	public static void ShowBlood(Vector3 pos, Vector3 fwd) {
		bloodT.position = pos;
		// The particle system is turned to face back along fwd.
		bloodT.rotation = Quaternion.LookRotation(-fwd);
		blood.Emit(1);
	}

	public static void ShowMarker(Transform t = null) {
		if (t != null) {
			Renderer r = t.GetComponentInChildren<Renderer>();
			// bounds.center plus the full height lands half a height above the top. A renderer 2
			// tall centred at y = 1 puts the marker at 4.5, which is 2.5 above its top. Parenting
			// keeps the marker on the moving target.
			markerT.position = r.bounds.center + Vector3.up * (r.bounds.size.y + 1.5f);
			markerT.parent = t;
			marker.SetActive(true);
		} else {
			// Unparented before hiding so the marker stops following the old target.
			markerT.parent = null;
			marker.SetActive(false);
		}
	}

	public static void ShowBlackScreen(bool v = true) {
		blackScreen.enabled = v;
	}

	public static void UpdateMoney() {
		money.text = Player.money + "$";
	}

	/// <summary>
	/// An instance method because it needs StartCoroutine; static code reaches it through UI.self.
	/// </summary>
	public void ShowHelp(string text) {
		StartCoroutine(CShowHelp(text));
	}

	IEnumerator CShowHelp(string text) {
		// helpEnded stays false for the five seconds the text is shown.
		helpEnded = false;
		helpText.text = text;
		help.SetActive(true);
		yield return new WaitForSeconds(5);
		help.SetActive(false);
		helpEnded = true;
	}

	public static void Show(bool v = true) {
		healthbar.SetActive(v);
		weapon.SetActive(v);
		actionButtons.SetActive(v);
		MiniMap.Show(v);
		money.enabled = v;

		// Hiding sends a synthetic pointer-up so a held joystick stops steering, and also hides
		// the car controls; showing does not bring the car controls back.
		if (!v) {
			joystick.OnPointerUp(new PointerEventData(EventSystem.current));
			carControls.SetActive(v);
		}
		joystick.enabled = v;
	}
}
