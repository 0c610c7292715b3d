/*
 * Runs mission 1 as a single coroutine that moves through its stages in a fixed order, each ending
 * on a WaitUntil. The stages are a phone call, meeting Steve, boarding the car, buying a pistol,
 * blocking the road, a talk with the trucker, driving the truck to the next point, and meeting
 * capoBand. Start hides the mission actors. Update starts CutScene once the current mission is 1.
 * Stage flags are set by callbacks on the UI buy button and on Trigger components, and the
 * coroutine polls them. The listed roads are blocked from the road-block stage until both
 * characters are in the truck.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class StealTruck : MonoBehaviour 
{
	/// <summary>
	/// Shared car: Steve and the player must both be in a car with this name before the pistol
	/// stage and again before the road-block stage.
	/// </summary>
	public Transform car;
	public Transform ammunation;
	/// <summary>
	/// Roads passed to Roads.Block, set on while waiting for the road block and set off again once
	/// the truck is boarded.
	/// </summary>
	public Transform[] roads;

	public GameObject truck;
	public GameObject trucker;

	public GameObject capoBand;

	/// <summary>
	/// Parent of the mission point triggers, found by the name "2Icons"; each stage takes its
	/// current first child.
	/// </summary>
	private Transform icons;
	private Transform icon;

	private Human steve;

	/// <summary>
	/// Update runs every frame, so this flag keeps CutScene from starting more than once.
	/// </summary>
	private bool started;	
	private bool finished;
	private bool buyPistol;
	private bool roadBlocked;
	private bool meetCapo;

	/// <summary>
	/// First child of the truck, used as Steve's target when he boards it.
	/// </summary>
	private Transform truckT;
	
	private void Start () 
	{
		icons = GameObject.Find("2Icons").transform;
		steve = GameObject.Find("Steve2").GetComponentInChildren<Human>();

		// Cached here because the truck is inactive until the road block is reached.
		truckT = truck.transform.GetChild(0);

		steve.SetActive(false);
		car.gameObject.SetActive(false);
		truck.SetActive(false);
		trucker.SetActive(false);
	}

	private void Update()
	{
		if(!started && Missions.currentMission == 1)
		{
			StartCoroutine(CutScene());
			started = true;
		}
	}

	private IEnumerator CutScene()
	{
		// Ten seconds pass after the mission becomes current before the phone button appears.
		yield return new WaitForSeconds(10);
		UI.phoneButtonGO.SetActive(true);

		Dialog.AddPhrase(Tools.t("Брат, срочно приезжай. Есть важное дело, не по телефону.", "I need you to come, bro. It's very important, not on the phone"));
		// Clearing earlier handlers first means this press only starts the call set up by the
		// phrase added just above.
		UI.phoneButton.onClick.RemoveAllListeners();
		UI.phoneButton.onClick.AddListener(() => { Dialog.self.StartCall(); });
		// Every dialog stage follows the same pattern: phrases are queued, the call or dialog is
		// started, and the coroutine waits on Dialog.ended.
		yield return new WaitUntil(() => Dialog.ended);
		
		car.gameObject.SetActive(true);
		steve.SetActive(true);
		// Steve appears at the world origin with yaw -90, and the minimap marker added next tracks
		// him there.
		steve.SetPositionAndRotation(Vector3.zero, -90);

		MiniMap.AddMarker(steve.t, "S", Color.white);

		// Waits until the player is within 2 units of Steve.
		yield return new WaitUntil(() => Tools.getSqrDist(steve.t, Player.human.t) < 4f);
		
		UI.Show(false);
		// Faces Steve toward the player by building a rotation from the vector from Steve to the
		// player.
		steve.t.rotation = Quaternion.LookRotation(Player.t.position - steve.t.position);

		Dialog.AddPhrase(Tools.t("Какие дела? Уже нашел куда потратить навар?", "What's up? Have you already found how to spend the cash?"));
		Dialog.AddPhrase(Tools.t("А мне пришло дело посерьезней! Это тысячи долларов братан!", "I've got more serious business! Thousands of dollars, bro!"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Звучит серьезно, в чем суть?</color>", "<color=yellow>Sounds serious, what's the deal?</color>"));
		Dialog.AddPhrase(Tools.t("Конечно, серьезно! Сегодня по южному шоссе поедет фура, гружённая техникой", "Of course it's serious! The truck full of electronics is going to go on the South Highway today"));
		Dialog.AddPhrase(Tools.t("Такие фуры обычно застрахованы и водители особо не сопротивляются, так что это будет легкой добычей", "Such kind of trucks are usually insured so drivers don't resist. It'll be easy prey"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Насколько это безопасно?</color>", "<color=yellow>How safe is it?</color>"));
		Dialog.AddPhrase(Tools.t("Говорю же, эти жирные тупицы боятся за свою жизнь больше, чем за груз, который и так застрахован", "I'm telling you, those fat dummies are care about their life more than about cargo which is insured"));
		Dialog.AddPhrase(Tools.t("Нам нужно всего лишь припугнуть их пушкой", "We just need to show them a gun"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Но у меня нет пушки!</color>", "<color=yellow>But I don't have a gun</color>"));
		Dialog.AddPhrase(Tools.t("Поехали, я знаю где достать", "Go, I know where to get it"));
		Dialog.self.StartDialog();
		yield return new WaitUntil(() => Dialog.ended);
		
		UI.ShowBanner();
		MiniMap.RemoveMarker(steve.t);
		UI.Show(true);

		// Steve gets the car as his target. The next wait needs both Steve and the player to be in
		// a car whose name matches the car's name.
		steve.SetTarget(car, 0.5f, false, 3, 0);

		UI.bottomText.text = Tools.t("Сядьте в <color=yellow>машину</color>","Get in <color=yellow>the car</color>");
		UI.ShowMarker(car);

		yield return new WaitUntil(() => steve.CarHasName(car.name) && Player.human.CarHasName(car.name));
		UI.ShowMarker(null);

		MiniMap.AddMarker(ammunation, "Ammunation", Color.red);
		UI.bottomText.text = Tools.t("Купите <color=yellow>пистолет</color>", "Buy <color=yellow>pistol</color>");

		// This listener reads selected, so pressing buy with nothing selected would fail. It is
		// removed once the pistol is bought.
		UnityAction onBuy = () => 
		{ 
			if(UI.weaponShop.selected.name == "Pistol") buyPistol = true;
		};
		UI.buyButton.onClick.AddListener(onBuy);

		yield return new WaitUntil(() => buyPistol);
		// The listener is dropped as soon as the flag is set, so later purchases in the shop run
		// no mission code.
		UI.buyButton.onClick.RemoveListener(onBuy);
		
		UI.bottomText.text = Tools.t("Сядьте в <color=yellow>машину</color>","Get in <color=yellow>the car</color>");
		UI.ShowMarker(car);

		yield return new WaitUntil(() => steve.CarHasName(car.name) && Player.human.CarHasName(car.name));

		// The first child of the icons object is the road-block point. Its trigger destroys it, so
		// the first child is later the warehouse point.
		icon = icons.GetChild(0);
		icon.gameObject.SetActive(true);
		MiniMap.AddMarker(icon, "Point", Color.blue);

		// The position is stored now because the trigger removes the icon, and the teleport below
		// still needs this spot.
		Vector3 pos = icon.position;

		UI.bottomText.text = Tools.t("Перегородите дорогу фуре", "Block the road");
		UI.ShowMarker(null);

		for(int i = 0; i < roads.Length; i++)
			Roads.Block(roads[i], true);

		// The Trigger raises onTrigger, and the handler only sets a flag. The coroutine notices
		// the flag on its next poll.
		icon.GetComponent<Trigger>().onTrigger += () => roadBlocked = true;

		yield return new WaitUntil(() => roadBlocked);

		// The black screen hides the scene reset. Steve leaves the car, the player is placed 7
		// units and Steve 9 units along +z from the point, both with yaw 90, and the car is set
		// exactly on the point with no rotation.
		UI.ShowBlackScreen(true);

		Player.human.SetPositionAndRotation(pos + Vector3.forward*7, 90);
		steve.LeaveCar();
		steve.SetPositionAndRotation(pos + Vector3.forward*9, 90);
		MyCamera.SetTarget(Player.human.t);
		car.position = pos;
		car.rotation = Quaternion.identity;
		UI.Show(false);
		UI.bottomText.text = string.Empty;

		truck.SetActive(true);
		trucker.SetActive(true);

		// The screen stays black for two seconds while the truck and trucker become active.
		yield return new WaitForSeconds(2);

		UI.ShowBlackScreen(false);

		Dialog.AddPhrase(Tools.t("Эй! Что за дела? Кретины, уберите свою тачку с дороги!", "Hey! What's going on? Get your fucking car out of the road, morons!"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Эй идиот, теперь это наша фура! Проваливай!</color>", "<color=yellow>Hey idiot, now it's our truck! Get lost!</color>"));
		Dialog.AddPhrase(Tools.t("Черт! Только не это, меня уволят, а у меня жена и дети", "Fuck! Not again! I'll get fired, and I'm have a wife and children"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Кретин, вали пока я не продырявил твою башку!</color>", "<color=yellow>Get lost before I make a hole in your head, moron!</color>"));
		Dialog.AddPhrase(Tools.t("Блядь, подождите, прострелите мне ногу, ни то шеф меня уволит, а мне нужна эта работа!", "Fuck! Fuck! Please shoot my leg, otherwise the boss will fire me and I need this job!"));
		Dialog.self.StartDialog();
		yield return new WaitUntil(() => Dialog.ended);

		// No code decides what happens to the trucker. The stage ends only when both the player
		// and Steve are in a car named like the truck.
		UI.bottomText.text = Tools.t("Решите судьбу водителя и садитесь в <color=yellow>грузовик</color>","Decide the fade of him and get in <color=yellow>the truck</color>");
		UI.Show(true);

		steve.SetTarget(truckT, 1f, false, 3, 0);
		yield return new WaitUntil(() => Player.human.CarHasName(truck.name) && steve.CarHasName(truck.name));

		UI.bottomText.text = Tools.t("Отвезите грузовик <color=yellow>на склад</color>","Drive to <color=yellow>the warehouse</color>");

		// Once the truck is boarded the roads are unblocked, so the route to the next point is
		// open.
		for(int i = 0; i < roads.Length; i++)
			Roads.Block(roads[i], false);

		icon = icons.GetChild(0);
		icon.gameObject.SetActive(true);
		MiniMap.AddMarker(icon, "Point", Color.blue);

		// A second handler on the new first child of the icons object sets meetCapo instead of
		// roadBlocked.
		icon.GetComponent<Trigger>().onTrigger += () => meetCapo = true;

		yield return new WaitUntil(() => meetCapo);

		UI.ShowBlackScreen(true);
		capoBand.SetActive(true);
		steve.LeaveCar();
		UI.Show(false);
		// Both characters stand 4 units behind capoBand on z and face yaw 0, with Steve 0.5 to the
		// left and the player 1.5 to the right. For example, with the band at (10,0,20), Steve is
		// at (9.5,0,16) and the player at (11.5,0,16).
		steve.SetPositionAndRotation(
			capoBand.transform.position - Vector3.forward*4 - Vector3.right*0.5f, 0);
		Player.human.SetPositionAndRotation(
			capoBand.transform.position - Vector3.forward*4 + Vector3.right*1.5f, 0);
		MyCamera.SetTarget(Player.human.t);
		
		yield return new WaitForSeconds(2);
		
		UI.ShowBlackScreen(false);

		Dialog.AddPhrase(Tools.t("Ага, вот эти двое подогнали мне ту тачку", "So, these two guys brought me that car"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Эй, вы кто такие?</color>", "<color=yellow>Hey, who are you?</color>"));
		Dialog.AddPhrase(Tools.t("Ты взял машину не того человека, парень!", "You stole the wrong man's car, boy!"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Стойте, парни, мы не думали кого-то обидеть, я сын Джеффри Минденсанти</color>", "<color=yellow>Guys, please stop! I'am son of Jeffry Mindesanti, we didn't want to offend someone</color>"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Мы думали это тачка какого-то лоха и хотели поднять немного денег</color>", "<color=yellow>We thought it's a car of a looser and wanted to make some money</color>"));
		Dialog.AddPhrase(Tools.t("Только из уважения к твоему покойному отцу, я заберу эту фуру", "Only out of respect for your late father I'll take this truck"));
		Dialog.AddPhrase(Tools.t("и еще по 5 штук с каждого, и оставлю вас в живых! А теперь щенки ноги в руки и бежать", "and 5 grands from each and let you live! Now get lost, puppies"));
		Dialog.AddPhrase(Tools.t("<color=yellow>Парни, но у нас нет столько бабок!</color>", "<color=yellow>Guys, we don't have so much money!</color>"));
		Dialog.AddPhrase(Tools.t("Меня редко волнуют чужие проблемы. Но вам повезло, я дам вам шанс их отработать", "I seldom care about someone else's problems, but you're lucky, I'll give you a chance to show what you can do"));
		Dialog.AddPhrase(Tools.t("Подваливайте в стрип бар завтра, я дам вам немного работы", "Come to the strip club tomorrow, I'll give you some work"));
		Dialog.self.StartDialog();
		yield return new WaitUntil(() => Dialog.ended);

		// The band and Steve are hidden behind a two-second black screen before the banner shows
		// and the mission is reported complete through Complete(0).
		UI.ShowBlackScreen(true);
		capoBand.SetActive(false);
		steve.go.SetActive(false);
		yield return new WaitForSeconds(2);

		UI.ShowBlackScreen(false);
		UI.ShowBanner();
		UI.Show(true);
		Missions.self.Complete(0);
		MiniMap.RemoveMarker(ammunation);
	}
}
