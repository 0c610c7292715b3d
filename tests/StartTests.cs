/*
 * Plays the opening of the game and checks what it prints: the ad calls, hints, money, phone call
 * phrases, fight indicator and frame label. It also checks that walking by axes or joystick moves
 * the player with the camera in tow. The last test runs the built program in a child dotnet
 * process with LANG set to Russian. It feeds commands on standard input, then reads the texts from
 * standard output.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void StartUpShowsAdsMoneyHintsThenThePhone() {
		string o = Play("wait 15", "screen");
		Assert.Contains("Appodeal.initialize(YOUR_APPODEAL_APP_KEY, 133)\nAppodeal.show(8)", o);
		Assert.Contains("HelpText: Touch the lower left corner of the screen to move Entony", o);
		Assert.Contains("HelpText: Touch the right side of the screen to rotate the camera", o);
		Assert.Contains("  HelpText: Tap the 'Phone' icon to answer the phone", o);
		Assert.Contains("  Money: 0$", o);
		Assert.Matches("buttons: .*Phone", o);
		Assert.Equal(0, Missions.currentMission);
	}

	[Fact]
	public void KeyboardAxesWalkThePlayerAndTheCameraFollowsAndTurns() {
		Play("wait 2", "axis Vertical 1", "wait 3", "axis Vertical 0");
		// Three seconds of forward axis carry the player 8 to 10 units, and the camera trails at
		// least 4 units behind.
		Assert.InRange(Player.t.position.z, 8, 10);
		Assert.InRange(Camera.main.transform.position.z, 0, Player.t.position.z - 4);
		Play("axis Mouse X 1", "wait 1", "axis Mouse X 0", "wait 1");
		// One second of mouse X turns the camera to a yaw of 70 to 80 degrees.
		Assert.InRange(Camera.main.transform.eulerAngles.y, 70, 80);
	}

	[Fact]
	public void TheTouchJoystickWalksThePlayerUntilLetGo() {
		// The joystick is held 40 units up from its centre; once released, the player coasts no
		// more than 0.5 units.
		Play("wait 2", "press Joystick 0 40", "wait 3", "release Joystick");
		float z = Player.t.position.z;
		Assert.InRange(z, 8, 10);
		Play("wait 2");
		Assert.InRange(Player.t.position.z, z, z + 0.5f);
	}

	[Fact]
	public void ThePhoneCallShowsEachPhraseForFourSeconds() {
		// Each phrase stays for 4 seconds, so by 4.1 s the yellow Hello is the latest line and
		// Steve's line follows 4 seconds later. The phone model is out during the call and put
		// away by the end.
		string o = Play("wait 15", "tap Phone", "wait 4.1");
		Assert.True(Player.human.wm.weaponRoot.Find("Phone").gameObject.activeSelf);
		Assert.EndsWith("BottomText: <color=yellow>Hello</color>\n", o);
		Assert.EndsWith("BottomText: Hi buddy, it's Steve. Can you talk?\n", Play("wait 4"));
		Play("wait 30");
		Assert.False(Player.human.wm.weaponRoot.Find("Phone").gameObject.activeSelf);
	}

	[Fact]
	public void HintsTheBlackScreenAndTheMarkerOverACarShow() {
		Assert.Contains("  HelpText: Touch the lower left", Play("wait 3", "screen"));
		// By 12.2 s the hints have all gone.
		Assert.DoesNotContain("  HelpText", Play("wait 9.2", "screen"));
		UI.ShowBlackScreen(true);
		Car("Car1").go.SetActive(true);
		UI.ShowMarker(Car("Car1").t);
		string o = Play("screen");
		Assert.Contains("  black screen", o);
		Assert.Contains("  marker over Car1 (3.0, 3.8, 32.0)", o);
		UI.ShowBlackScreen(false);
		UI.ShowMarker(null);
		o = Play("screen");
		Assert.DoesNotContain("black screen", o);
		Assert.DoesNotContain("marker", o);
	}

	[Fact]
	public void TheFightIndicatorDrainsFrom170() {
		Assert.Contains("  Indicator: 160", Play("wait 10", "screen"));
	}

	[Fact]
	public void TheFpsLabelShows() {
		// 20 ms per frame is 1000 / 20 = 50 fps, the step the game's clock advances each frame.
		Assert.Contains("  GUI: 20.0 ms (50 fps)", Play("wait 2", "screen"));
	}

	[Fact]
	public void UnderARussianSystemLanguageTheTextsAreRussian() {
		// ChangeExtension points dotnet at the assembly's .dll so that it runs as a separate
		// process.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.ChangeExtension(typeof(Program).Assembly.Location, ".dll")) {
			RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["LANG"] = "ru_RU.UTF-8";
		using Process p = Process.Start(start);
		p.StandardInput.Write("wait 15\nscreen\n");
		// Closing input lets the program reach the end of its commands and exit. Reading all
		// output before WaitForExit keeps a full output pipe from stalling the child.
		p.StandardInput.Close();
		string o = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		Assert.Contains("HelpText: Для управления персонажем коснитесь левого нижнего угла экрана", o);
		Assert.Contains("  HelpText: Нажмите на иконку телефона, чтобы ответить на звонок", o);
	}
}
