/*
 * Plays the mission script from missions.txt as commands and checks the banners, money, analytics
 * lines, weapons and mission counter it prints. The first test plays only to the first pass, and
 * the second plays the whole script. The other tests drive the mission banner and the radar
 * directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest {
	/// <summary>
	/// The file is read again on every access, relative to the working directory.
	/// </summary>
	static string[] Script => File.ReadAllLines("missions.txt");

	[Fact]
	public void MeetStevePlaysToMissionPassedWith1000() {
		string o = "";
		// TakeWhile is lazy and checks o before each line is played, while the loop body grows o,
		// so playing stops right after the line that printed the first Mission Passed.
		foreach (string line in Script.TakeWhile(l => !o.Contains("Mission Passed"))) o += Play(line);
		Assert.Contains("MissionText: Mission Passed\n<color=white>1000 $</color>", o);
		Assert.Contains("Money: 1000$", o);
		Assert.Contains("AppMetrica: Пройдена 1 миссия", o);
		Assert.Equal(1, Missions.currentMission);
	}

	[Fact]
	public void StealTheTruckPlaysToMissionPassedWithRespect() {
		// The whole array goes to Play as its params, so every script line runs in one call.
		string o = Play(Script);
		Assert.Contains("MissionText: Mission Passed\n<color=white>RESPECT +</color>", o);
		Assert.Contains("AppMetrica: Пройдена 2 миссия", o);
		// After the 1000 reward the player holds 700 and owns a pistol; the shop tests price a
		// pistol at 300$.
		Assert.Equal(700, Player.money);
		Assert.True(Player.human.wm.HasWeapon("Pistol"));
		Assert.DoesNotContain(Roads.GetPeopleRoads(), road => road.blocked);
	}

	[Fact]
	public void ACompletedMissionShowsTheBannerForFiveSecondsAndReportsIt() {
		Play("wait 15");
		Missions.self.Complete(0);
		string o = Play("screen");
		// The screen dump joins the banner's lines with " / ", while the banner's own print keeps
		// the newline. The analytics line is printed by Complete before this screen call, so it is
		// looked up in Printed.
		Assert.Contains("MissionText: Mission Passed / <color=white>RESPECT +</color>", o);
		Assert.Contains("AppMetrica: Пройдена 1 миссия", Printed);
		Assert.Contains("  Money: 0$", o);
		Assert.DoesNotContain("MissionText", Play("wait 5.1", "screen"));
	}

	[Fact]
	public void RadarMarkersFollowTheirTargetsAndHideWithTheUI() {
		Assert.Contains("  radar: S (0.0, 20.0)", Play("wait 15", "tap Phone", "wait 41", "screen"));
		// Walking forward for 3 seconds drops the marker's second coordinate from 20 to between 10
		// and 11.9, so the radar coordinates shift as the player moves.
		Assert.Matches(@"radar: S \(0\.0, 1[01]\.\d\)", Play("axis Vertical 1", "wait 3", "axis Vertical 0", "wait 1", "screen"));
		UI.Show(false);
		Assert.DoesNotContain("  radar:", Play("screen"));
		UI.Show(true);
		MiniMap.RemoveMarker(Player.t);
		MiniMap.RemoveMarker(HumanOf("Steve").t);
		// With both markers removed, the screen lists no radar line at all.
		Assert.DoesNotContain("  radar:", Play("wait 0.1", "screen"));
	}
}
