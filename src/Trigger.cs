/*
 * One-shot trigger zone. When anything enters, or only the hierarchy rooted at t when t is set, it
 * removes its minimap marker, destroys itself, optionally stops the player's car and runs its
 * callback.
 */
using UnityEngine;

public class Trigger : MonoBehaviour {
	public bool stopCar;
	public bool exitCar;
	public bool blockCar;
	public Transform t;
	public delegate void OnTrigger();
	public OnTrigger onTrigger;

	void OnTriggerEnter(Collider other) {
		if (t != null && other.transform.root != t) {
			return;
		}
		MiniMap.RemoveMarker(transform);
		// Destroy takes effect at the end of the frame, so the steps below still run.
		Destroy(gameObject);
		if (stopCar) {
			Player.human.StopCar(exitCar, blockCar);
		}
		if (onTrigger != null) {
			onTrigger();
		}
	}
}
