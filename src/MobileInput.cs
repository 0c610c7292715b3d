using UnityEngine;
using UnityEngine.EventSystems;

public class MobileInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public float sensitivity = 1; // Чувствительность нажатия на кнопку
	[HideInInspector] public float input; // 0..1
	bool pressing;

	public void OnPointerDown(PointerEventData eventData)
	{
		// Кнопка нажата
		pressing = true;
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		// Кнопка отжата
		pressing = false;
	}
	void Update()
	{
		// Обновляем input по времени
		input = Mathf.Clamp01(input + Time.deltaTime * sensitivity * (pressing? 1:-1));
	}
}
