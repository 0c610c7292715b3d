/*
 * Phone panel. Start hooks up the contacts button and fills a fixed contact list. ShowContacts
 * builds one button per contact under PhoneMenu, and IncomingCall shows the accept and decline
 * buttons with a localised caller line. Pressing a contact passes its displayed name to Call,
 * which only logs it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Phone : MonoBehaviour {
	public Button acceptButton, declineButton;
	public Button contactsButton;
	public Text callText;
	public GameObject listItem;
	Transform phoneMenu;
	Text title;
	List<string> contacts = new List<string>();

	// Use this for initialization
	void Start() {
		phoneMenu = transform.Find("PhoneMenu");
		// The first Text under PhoneMenu is used as the title; this runs before any list items are
		// added there.
		title = phoneMenu.GetComponentInChildren<Text>();
		title.gameObject.SetActive(false);
		contactsButton.onClick.AddListener(delegate { ShowContacts(); });

		AddContact("Bear");
		AddContact("Larry");
		AddContact("King");
		AddContact("Sam");
		AddContact("John");
		AddContact("Billy");
		AddContact("Michael");
	}

	public void AddContact(string name) {
		contacts.Add(name);
	}

	public void IncomingCall(string name) {
		acceptButton.gameObject.SetActive(true);
		declineButton.gameObject.SetActive(true);
		callText.text = name + "\n" + Tools.t("Звонит", "Calling");
		callText.gameObject.SetActive(true);
	}

	public void Call(string name) {
		Debug.Log(name);
	}

	void ShowContacts() {
		contactsButton.gameObject.SetActive(false);
		title.gameObject.SetActive(true);
		title.text = Tools.t("Контакты", "Contacts");

		// The contacts button hides itself first, so the list is built on the first press.
		for (int i = 0; i < contacts.Count; i++) {
			GameObject item =  Instantiate(listItem);
			Transform t = item.transform;
			t.SetParent(phoneMenu);
			t.GetComponentInChildren<Text>().text = contacts[i];
			RectTransform rt = t.GetComponent<RectTransform>();
			// Items stack downward 40 units apart, starting at y = -70. The third contact (i = 2)
			// sits at -150.
			rt.anchoredPosition = new Vector3(10, - 70 - 40 * i , 0);
			rt.localScale = Vector3.one;
			// item is declared inside the loop, so each listener reads its own button's label.
			t.GetComponent<Button>().onClick.AddListener(delegate { Call(item.GetComponentInChildren<Text>().text); });
		}
	}
}
