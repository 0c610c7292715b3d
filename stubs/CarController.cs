// Stand-in for the Standard Assets car (CarController): Move drives the car's Rigidbody along its
// forward, brakes, stops on the handbrake, turns with speed and caps the speed at m_Topspeed (km/h).
using UnityEngine;

public class CarController : MonoBehaviour {
	public float m_Topspeed = 150;
	public float acceleration = 5, braking = 10, turnRate = 60;

	public void Move(float steering, float accel, float footbrake, float handbrake) {
		Rigidbody rb = GetComponent<Rigidbody>();
		float speed = Vector3.Dot(rb.velocity, transform.forward);
		transform.Rotate(0, Mathf.Clamp(steering, -1, 1) * turnRate * Mathf.Clamp(speed / 10, -1, 1) * Time.deltaTime, 0);
		speed += Mathf.Clamp(accel, -1, 1) * acceleration * Time.deltaTime;
		speed = Mathf.MoveTowards(speed, 0, Mathf.Clamp01(footbrake) * braking * Time.deltaTime);
		speed = Mathf.Clamp(speed * (1 - Mathf.Clamp01(handbrake)), -m_Topspeed / 3.6f, m_Topspeed / 3.6f);
		rb.velocity = transform.forward * speed;
	}
}
