using System.Collections.Generic;
using UnityEngine;

public class TrafficCar : MonoBehaviour
{
	public Transform destination;
	
	Transform t; // Основной компонент
	CarController car; // Главный контроллер машины
	List<Vector3> roadPoints; // Массив позиций дорог
	Vector3 point; // Позиция текущей точки дороги
	RaycastHit hit;
	Road currentRoad; // Текущая дорога
	int currentPoint; // Текущая точка дороги
	int diff;

	float gas;
	float brake;
	float handbrake;

	const int raycastLayers = 33024; // Слои для проверки
	int raycastLength = 12;
	Rigidbody rb;

	void Start()
	{
		t = transform;
		car = GetComponent<CarController>();
		rb = GetComponent<Rigidbody>();

		// Задать случайную новую дорогу
		SetRoadPoints();
	}
	void FixedUpdate()
	{
		gas = 1;
		handbrake = brake = 0;
		// Points left, counting the current one. A value of 1 means the current point is the last.
		diff = roadPoints.Count - currentPoint;

		// Если достигли, то перетащить точку
		if (Tools.IsBack(t, roadPoints[currentPoint],5))
		{
			// Были за дорогой, поменять на новую
			if (diff <= 1) SetRoadPoints();
			else currentPoint++;
		}

		// Проверить препятствие перед собой
		if (Physics.Raycast(t.position + Vector3.up, t.forward, out hit, raycastLength, raycastLayers))
		{
			// An obstacle within raycastLength ahead cuts the gas and pulls the handbrake.
			gas = 0;
			handbrake = 1;
		}

		// Повернуть
		car.Move(Mathf.Clamp(GetAngle() * 0.02f, -1, 1), gas, brake, handbrake);
	}
	void SetRoadPoints()
	{
		// Задать новую дорогу с новой точкой

		// Выбрать ближайшую дорогу
		currentRoad = Roads.GetClosest(t, currentRoad, destination);

		// Задать новый путь
		roadPoints = currentRoad.GetPoints(t);
		currentPoint = 0;
	}
	float GetAngle()
	{
		// Получить угол нужного поворота
		point = t.InverseTransformPoint(roadPoints[currentPoint]);
		return Mathf.Atan2(point.x, point.z) * Mathf.Rad2Deg;
	}
}
