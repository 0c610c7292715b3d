/*
 * Reads steering, gas and brake each frame from on-screen buttons when mobile is set, or from
 * input axes otherwise, and passes them to the car with zero handbrake.
 */
using UnityEngine;

public class VehicleInput:MonoBehaviour
{
	public bool mobile;

	CarController car;
	private float steer;
	private float gas;
	private float brake;

	void Start()
	{
		car = GetComponent<CarController>();
	}
	void Update()
	{
		// Рулевое колесо от 0..1? (зависит от компа)
		steer = mobile? UI.carControls.right.input - UI.carControls.left.input: Input.GetAxis("Horizontal");
		
		// Газ
		gas = mobile? UI.carControls.gas.input: Input.GetAxis("Vertical");

		// Тормоз
		brake = mobile? UI.carControls.brake.input: -1*Mathf.Clamp(gas, -1, 0);

		// Вызвать движение
		car.Move(steer, gas, brake, 0);
	}
}
