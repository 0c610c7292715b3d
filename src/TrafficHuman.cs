using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Human))]
public class TrafficHuman : MonoBehaviour
{
	public Transform destination;

	Transform t; // Основной компонент
	Human human;
	List<Vector3> roadPoints; // Массив позиций дорог
	Road currentRoad; // Текущая дорога
	int currentPoint; // Текущая точка дороги
	int diff;
	bool reverse;

	void Start()
	{
		t = transform;
		human = GetComponent<Human>();
		// Always follows the first pedestrian road.
		roadPoints = Roads.GetPeopleRoads()[0].GetPeoplePoints();

		human.agent.enabled = true;
		human.agent.speed = 1;

		SetDestination();
	}
	void Update()
	{
		// Если достигли точку, то перейти к следующей
		if (Tools.getSqrDistPos(t.position,roadPoints[currentPoint])<1f)
		{
			// Обратно, если в конце
			if (currentPoint==roadPoints.Count-1) reverse = true;
			else if (currentPoint==0) reverse = false;

			currentPoint += reverse ? -1 : 1;
			SetDestination();
		}

		// Rotation is set directly toward the point each frame instead of going through
		// Human.Move.
		t.rotation = Quaternion.LookRotation((roadPoints[currentPoint] - t.position).normalized); // Вращение на точку
		human.anim.SetFloat("Forward", human.agent.speed, 0.1f, Time.deltaTime); // Анимация
	}
	void SetDestination()
	{
		human.agent.SetDestination(roadPoints[currentPoint]);
	}
}
