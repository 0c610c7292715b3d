/*
 * Turns pointer presses on a UI button into an attack call and a static pressed flag that stays
 * true until release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AttackButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public Sprite[] images;
    public static Sprite[] _images;
    public static bool pressed;
    static GameObject go;
    static Image img;
	
	private void Awake () {
        go = gameObject;
        img = GetComponent<Image>();
        _images = images;
	}
    
	public void OnPointerDown(PointerEventData eventData)
	{
		pressed = true;
        Player.human.wm.Attack();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		pressed = false;
	}

    /// <summary>
    /// Reads statics filled in Awake, so an awakened instance must exist first; ind indexes the
    /// sprite array set in the inspector.
    /// </summary>
    public static void ChangeImage(int ind) {
        img.sprite = _images[ind];
    }

    public static void Show(bool v) {
        go.SetActive(v);
    }
}
