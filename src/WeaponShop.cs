/*
 * Fills this object with shop rows. Each item gets two button rows, its name and its cost, and a
 * click on either row stores that button in selected. SetActive builds the rows when the shop
 * opens and destroys them when it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponShop : MonoBehaviour {

	public GameObject listItemPrefab;
	public List<WeaponShopItems> items;

	[HideInInspector]
	public Button selected;

	[HideInInspector]
	public Transform t;

	private void Awake()
	{
		t = transform;
	}

	private void Show()
	{
		for (int i = 0; i < items.Count; i++)
		{		
			// Pass 0 makes a name row padded 20 on the left. Pass 1 makes a right-aligned cost row
			// padded 20 on the right and 5 from the top. Both rows share y = -80 - 50*i, so item 2
			// sits at -180. Both are named after the weapon type, so selected.name is that type's
			// name whichever row was clicked.
			for(int a = 0; a < 2;a++)
			{
				GameObject listItem = Instantiate<GameObject>(listItemPrefab);
				listItem.name = items[i].type.ToString();
				Transform listItemT = listItem.transform;
				listItemT.SetParent(t);

				Text text = listItemT.GetComponentInChildren<Text>();
				text.text = a > 0 ? items[i].cost + "$" : listItem.name;
				if(a > 0)
					text.alignment = TextAnchor.MiddleRight;

				RectTransform rectT = listItemT.GetComponent<RectTransform>();
				rectT.anchoredPosition = new Vector3(0, -80 - 50 * i, 0f);
				rectT.localScale = Vector3.one;

				RectTransform rectTTxt = text.GetComponent<RectTransform>();
				rectTTxt.offsetMin = new Vector2(a > 0 ? 0 : 20, 0f);
				rectTTxt.offsetMax = new Vector2(a > 0 ? -20 : 0, a > 0 ? -5 : 0);

				listItemT.GetComponent<Button>().onClick.AddListener(() =>
				{
					selected = listItem.GetComponent<Button>();
				});
			}
		}
	}
	public void SetActive(bool v)
	{
		t.gameObject.SetActive(v);
		if(v)
			Show();
		else 
			for(int i = 1; i < t.childCount; i++)
				Destroy(t.GetChild(i).gameObject);
	}
}

[System.Serializable]
public class WeaponShopItems
{
	public Weapons type;
	public int cost;
}

/// <summary>
/// The Ammunation's trigger: the player reaching it, on foot or in the car it drives, opens the shop.
/// </summary>
public class Ammunation : MonoBehaviour {
	void OnTriggerEnter(Collider other)
	{
		if (other.transform == Player.t || (Player.human.car != null && other.transform == Player.human.car.t))
			UI.ShowWeaponShop();
	}
}
