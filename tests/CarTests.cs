/*
 * Drives the scene's player car and its traffic through typed commands, then checks positions,
 * velocities, yaw and the printed screen. EnterCar1 is the shared setup. It activates Car1, checks
 * that the enter button appears only once the player stands at (0, 29), and taps it, so every
 * driving test starts seated. Traffic reads the live TrafficCar components afresh at each call, so
 * a later call sees the cars present at that moment.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests : GameTest {
	EnterExitCar EnterCar1() {
		Play("wait 2");
		EnterExitCar car = Car("Car1");
		car.go.SetActive(true);
		// Before the player is moved the car is out of reach, so no enter button is listed; the
		// match after PlacePlayer shows that the button depends on distance.
		Assert.DoesNotContain("EnterExitCar", Play("wait 1", "screen"));
		PlacePlayer(0, 29, 0);
		Assert.Matches("buttons: .*EnterExitCar", Play("wait 1", "screen"));
		Play("tap EnterExitCar");
		return car;
	}

	static TrafficCar[] Traffic() => Engine.Live<TrafficCar>().ToArray();

	[Fact]
	public void ThePlayerGetsIntoAFreeCarNearbyAndOutBesideIt() {
		EnterExitCar car = EnterCar1();
		Assert.True(Player.human.CarHasName("Car1"));
		Assert.Same(car.t, MyCamera.target);
		Assert.Same(car.t, MiniMap.player);
		// While seated, the driving buttons are listed in this order, ahead of the exit button.
		Assert.Matches("buttons: .*Gas, Brake, Left, Right, EnterExitCar", Play("screen"));
		Play("tap EnterExitCar");
		Assert.Null(Player.human.car);
		Assert.True(Player.human.go.activeSelf);
		// Leaving puts the player back on foot between 1 and 5 units from the car.
		Assert.InRange(Vector3.Distance(Player.t.position, car.t.position), 1, 5);
		Assert.Same(Player.t, MiniMap.player);
		Assert.DoesNotContain("Gas", Play("screen"));
	}

	[Fact]
	public void TheCarControlsDriveBrakeAndTurnTheCarAndTheKeyboardToo() {
		EnterExitCar car = EnterCar1();
		Play("press Gas", "wait 5", "release Gas");
		Assert.True(car.t.position.z > 60);
		Play("press Brake", "wait 5", "release Brake");
		Assert.True(car.rb.velocity.magnitude < 0.01f);
		Play("press Gas", "press Right", "wait 3", "release Gas", "release Right");
		// A positive yaw between 20 and 180 degrees means holding Right turned the car clockwise
		// seen from above.
		Assert.InRange(car.t.eulerAngles.y, 20, 180);
		// With mobile off, the car reads the keyboard axes instead of the touch buttons: Vertical
		// -1 brings it to a stop and +1 drives it again.
		car.vehicleInput.mobile = false;
		Play("wait 3", "axis Vertical -1", "wait 4");
		Assert.True(car.rb.velocity.magnitude < 0.01f);
		Play("axis Vertical 1", "wait 2");
		Assert.True(car.rb.velocity.magnitude > 5);
	}

	[Fact]
	public void TrafficComesInWavesAlongTheRoadLanes() {
		Play("wait 40");
		TrafficCar[] cars = Traffic();
		Assert.Equal(5, cars.Length);
		// Every car lies within 3 units of x 30, which keeps it in the lanes.
		Assert.All(cars, c => Assert.InRange(c.transform.position.x, 27, 33));
		// Integer division buckets z into 10-unit bands, so z 45 and 52 fall in bands 4 and 5;
		// five distinct bands for five cars means no two cars share a band.
		Assert.Equal(5, cars.Select(c => (int)c.transform.position.z / 10).Distinct().Count());
	}

	[Fact]
	public void TrafficBrakesForWhatIsAhead() {
		Play("wait 2");
		Transform first = Traffic()[0].transform;
		Car("Car1").go.SetActive(true);
		// Car1 is placed 30 units ahead of the first traffic car, which must then stop 4 to 15
		// units behind it.
		Car("Car1").t.position = first.position + Vector3.forward * 30;
		Play("wait 4");
		Assert.True(first.GetComponent<Rigidbody>().velocity.magnitude < 0.01f);
		Assert.InRange(Car("Car1").t.position.z - first.position.z, 4, 15);
	}

	[Fact]
	public void TrafficTurnsBackBeforeABlockedRoad() {
		Roads.Block(GameObject.Find("B").transform);
		Play("wait 45");
		Assert.All(Traffic(), c => Assert.True(c.transform.position.z < 205));
		// After road B is blocked, no car passes z 205, and at least one car faces -z on the x <
		// 30 side, having turned back.
		Assert.Contains(Traffic(), c => c.transform.forward.z < -0.9f && c.transform.position.x < 30);
	}

	[Fact]
	public void ThePedestrianWalksTheWalkwayBackAndForth() {
		Transform walker = HumanOf("Walker").t;
		Play("wait 3");
		Assert.True(walker.position.z < -97);
		Play("wait 8");
		Assert.True(walker.position.z > -92);
		// The precision argument rounds to one decimal place, so the walker keeps x 30.0 while
		// pacing in z.
		Assert.Equal(30, walker.position.x, 1);
	}
}
