/*
 * Checks the phone's contact list and incoming call, the road gizmos, Human targeting, muscles and
 * disabling, a held camera pose, and disabling a car by name. Each test sets up state through the
 * game's static helpers, plays a few commands, then asserts on fields or on the printed screen.
 */
using System.Linq;
using RootMotion.Dynamics;
using UnityEngine;
using Xunit;

public class ScriptCallTests : GameTest {
	[Fact]
	public void ThePhoneListsContactsCallsThemAndShowsAnIncomingCall() {
		string o = Play("wait 2", "tap Contacts", "screen");
		Assert.Contains("PhoneTitle: Contacts", o);
		Assert.Contains("  Text: Bear\n  Text: Larry\n  Text: King\n  Text: Sam\n  Text: John\n  Text: Billy\n  Text: Michael", o);
		// Tapping a contact prints just its name and a newline.
		Assert.Equal("Sam\n", Play("tap Sam"));
		GameObject.Find("PhoneScreen").GetComponent<Phone>().IncomingCall("Bear");
		o = Play("screen");
		Assert.Contains("  CallText: Bear / Calling", o);
		Assert.Matches("buttons: .*Accept, Decline", o);
	}

	[Fact]
	public void TheRoadGizmoMarksEveryHundredthVertexOfTheRoadObjects() {
		Play("wait 0.1");
		// Engine.Send makes the scene's components draw their gizmos. The spheres are counted, and
		// half of them have a green channel of 0. The first two centres lie 100 units apart along
		// z at x 30.
		Engine.Send("OnDrawGizmos");
		Assert.Equal(20, Gizmos.spheres.Count);
		Assert.Equal(10, Gizmos.spheres.Count(s => s.color.g == 0));
		Assert.Equal(new Vector3(30, 0, -99), Gizmos.spheres[0].center);
		Assert.Equal(new Vector3(30, 0, 1), Gizmos.spheres[1].center);
	}

	[Fact]
	public void HumanTargetsMusclesAndDisabling() {
		Play("wait 2");
		Human gangster = HumanOf("Gangster");
		gangster.SetTargetPos(new Vector3(-6, 0, 265));
		Play("wait 12");
		Assert.True(gangster.reachTarget);
		// A precision of 0 rounds both values to whole numbers, so the gangster stops within half
		// a unit of z 265.
		Assert.Equal(265, gangster.t.position.z, 0);
		gangster.SetTarget(Player.t);
		// RemoveTarget clears the target and also turns off the navigation agent.
		gangster.RemoveTarget();
		Assert.Null(gangster.target);
		Assert.False(gangster.agent.enabled);
		gangster.SetTargetMuscle("Head");
		// "Head" resolves to the mixamorig:Head bone, and the bare "mixamorig" checked later finds
		// no muscle at all.
		Assert.Equal("mixamorig:Head", gangster.targetMuscle.name);
		// Disable(false) deactivates the human and puts its puppet in Disabled mode; Disable(true)
		// reverses both.
		gangster.Disable(false);
		Assert.False(gangster.go.activeSelf);
		Assert.Equal(PuppetMaster.Mode.Disabled, gangster.pm.mode);
		gangster.Disable(true);
		Assert.True(gangster.go.activeSelf);
		Assert.Equal(PuppetMaster.Mode.Active, gangster.pm.mode);
		PlacePlayer(-6, 320, 0);
		for (int i = 0; i < 3; i++) gangster.ReceiveDamage(Player.human, 1, "Pistol");
		Play("wait 0.1");
		// After three hits one chase runs, so the walk blends in by one step a frame.
		Assert.InRange(gangster.anim.GetFloat("Forward"), 0.5f, 0.8f);
		gangster.SetTargetMuscle("mixamorig");
		Assert.Null(gangster.targetMuscle);
	}

	[Fact]
	public void TheCameraHoldsASetPoseUntilReset() {
		Play("wait 2");
		// A set pose holds its local position and its yaw of 0 even against mouse input. After
		// Reset, the camera returns to (0, 2, -6.5) and the same mouse input turns it.
		MyCamera.SetPositionAndRotation(new Vector3(1, 5, -3), Quaternion.Euler(30, 0, 0));
		Play("axis Mouse X 1", "wait 1");
		Transform cam = Camera.main.transform;
		Assert.Equal(new Vector3(1, 5, -3), cam.localPosition);
		Assert.Equal(0, cam.eulerAngles.y, 1);
		MyCamera.Reset();
		Play("wait 1");
		Assert.Equal(new Vector3(0, 2, -6.5f), cam.localPosition);
		Assert.InRange(cam.eulerAngles.y, 30, 180);
	}

	[Fact]
	public void ADisabledCarCannotBeEnteredUntilEnabledAgain() {
		Play("wait 2");
		EnterExitCar car = EnterExitManager.GetByName("Car1");
		car.go.SetActive(true);
		// Passing true marks the car disabled and hides the enter button even within reach;
		// calling without the flag enables it again.
		EnterExitManager.SetByName("Car1", true);
		Assert.True(car.disabled);
		PlacePlayer(0, 29, 0);
		Assert.DoesNotContain("EnterExitCar", Play("wait 1", "screen"));
		EnterExitManager.SetByName("Car1");
		Assert.Contains("EnterExitCar", Play("wait 1", "screen"));
	}
}
