/*
 * Checks lap counting, finishing place, best-time records, prize money, the end-of-race menu and
 * the start countdown, through the finish, CalcPosition, CarPosition, laps, DisableCollider and
 * Counter scripts. Line builds the shared race: one lap and track 1 in PlayerPrefs, level 3
 * loaded, a 4 unit trigger at the origin carrying finish, three computer cars 50 units behind it,
 * four car controls, and a disabled CalcPosition. Tests drive cars through boxes with Cross, step
 * frames, and then read the lap fields, PlayerPrefs, GUI.drawn, requested level loads and
 * analytics events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : SceneTest {
	/// <summary>
	/// Filled by Line. Tests that skip Line build their own finish script on a local instead.
	/// </summary>
	finish fin;
	CalcPosition calc;
	/// <summary>
	/// The four player car controls in the order Line names them. fin.CarCtrl holds this same
	/// array.
	/// </summary>
	CarControl[] cars;

	// The finish line of the race scene, its box already on, on the first track's scene.
	void Line () {
		PlayerPrefs.SetInt("Laps", 1);
		PlayerPrefs.SetInt("Tracks", 1);
		Application.loadedLevel = 3;
		fin = Box("Line", 0, 0, trigger: true, size: 4).gameObject.AddComponent<finish>();
		fin.BoxTimer = 0;
		AICarScript[] ai = new[] { "AI1", "AI2", "AI3" }.Select(n => AICar(n, Route(new Vector3(0, 0, 500)))).ToArray();
		foreach (AICarScript car in ai) car.transform.position = new Vector3(0, 0, -50);
		fin.AI1 = ai[0];
		fin.AI2 = ai[1];
		fin.AI3 = ai[2];
		cars = new[] { "Car", "Pouche", "Oldcar", "Audi" }.Select(n => Make(n).AddComponent<CarControl>()).ToArray();
		fin.CarCtrl = cars;
		fin.PosScript = calc = Off(Make("HUD").AddComponent<CalcPosition>());
		fin.GameOver = new Texture();
		// Ten empty custom styles for the menu skin, so the results screen has styles to draw
		// with.
		fin.MenuSkin = new GUISkin { customStyles = Enumerable.Range(0, 10).Select(i => new GUIStyle()).ToArray() };
		fin.Posfont = new GUIStyle();
		fin.RaceFont = new GUIStyle();
		// Events sent during the race collect in GoogleAnalyticsV3.instance.events, which the
		// first test reads at the end.
		Make("Analytics").AddComponent<GoogleAnalyticsV3>();
	}

	[Fact]
	public void RaceEndsAfterTwoLapsWithResultsPrizeAndMenuButtons () {
		Line();
		// The player is a plain box tagged Player, 20 units before the line.
		GameObject player = Box("Player", 0, -20, "Player").gameObject;
		PlayerLoop.Frame();
		// Each crossing raises CarLaps by one. The second crossing ends the race and is expected
		// to apply full brake to the first car control.
		Cross(player);
		Assert.Equal(2, fin.CarLaps);
		Assert.False(fin.CarEnd);
		Cross(player);
		Assert.Equal(3, fin.CarLaps);
		Assert.True(fin.CarEnd);
		Assert.Equal(1, cars[0].brakeInput);
		// 75.4 seconds is expected to be stored as the "1:15" text.
		calc.timer = 75.4f;
		calc.RaceTime = "1:15";
		CalcPosition.position = 2;
		// After 62 frames the best time is saved and the game is paused. Two more frames award the
		// second-place prize and draw the results.
		PlayerLoop.Frames(62);
		Assert.Equal("1:15", PlayerPrefs.GetString("T1BestTime"));
		Assert.Equal(0, Time.timeScale);
		PlayerLoop.Frames(2);
		Assert.Equal(500, PlayerPrefs.GetInt("AvailCash"));
		Assert.Equal(new object[] { fin.GameOver, "2ND", "1:15", "1:15", "$500", "RACE       COMPLETED" }, GUI.drawn);
		Assert.False(cars[0].enabled);
		// These two clicks land on the menu buttons at 74% of the screen width. The lower one
		// loads level 1 and restores normal time; the upper one loads level 3 again.
		GUI.click = new Vector2(Screen.width * 0.74f, Screen.height * 0.68f);
		PlayerLoop.Frame();
		Assert.Equal(1, Application.levelLoading);
		Assert.Equal(1, Time.timeScale);
		GUI.click = new Vector2(Screen.width * 0.74f, Screen.height * 0.45f);
		PlayerLoop.Frame();
		Assert.Equal(3, Application.levelLoading);
		Assert.Contains(GoogleAnalyticsV3.instance.events, e => e.EndsWith(" / GamePlay / MainMenu / 1"));
		// Many frames pass on the results screen, yet the GameOver event is expected only once.
		Assert.Single(GoogleAnalyticsV3.instance.events, e => e.EndsWith(" / GamePlay / GameOver / 1"));
	}

	[Fact]
	public void CountsLapsByTagAndStopsACarPastItsCount () {
		Line();
		// On level 4 the player is a Car, whose child box carries the PlayerCar tag.
		Application.loadedLevel = 4;
		GameObject player = Car("Player", "PlayerCar", 0, -20);
		PlayerLoop.Frame();
		Cross(fin.AI1.gameObject);
		Cross(fin.AI1.gameObject);
		Cross(fin.AI2.gameObject);
		// The computer laps start at 1. AI1 has crossed twice and reached 3, so it is past the
		// one-lap race. It is expected to be switched off and held with its wheels turned to 45
		// and braked at 50, while AI2 still drives.
		Assert.Equal(new[] { 3, 2, 1 }, new[] { fin.AI1Laps, fin.AI2Laps, fin.AI3Laps });
		Assert.False(fin.AI1.enabled);
		Assert.True(fin.AI2.enabled);
		Assert.Equal(new float[] { 45, 50 }, new[] { fin.AI1.wheelFL.steerAngle, fin.AI1.wheelRR.brakeTorque });
		Cross(player);
		// This player starts from 0, unlike the plain Player box in the first test.
		Assert.Equal(1, fin.CarLaps);
		PlayerPrefs.SetInt("LClaer", 1);
		Cross(player);
		Assert.Equal(2, fin.CarLaps);
		// The player's second crossing is expected to clear the LClaer flag.
		Assert.Equal(0, PlayerPrefs.GetInt("LClaer"));
	}

	[Fact]
	public void BestTimeIsKeptPerTrackAndAnEqualTimeKeepsTheRecord () {
		Line();
		// Track 2 makes every record key start with T2. The general BestTime text is set but not
		// expected to change anything.
		PlayerPrefs.SetInt("Tracks", 2);
		PlayerPrefs.SetString("BestTime", "9:00");
		PlayerPrefs.SetFloat("T2BestTimer", 80);
		fin.CarEnd = true;
		// A time equal to the stored 80 is expected to leave the record alone. Only the faster
		// 79.5 writes both the text and the float.
		calc.timer = 80;
		PlayerLoop.Frame();
		Assert.False(PlayerPrefs.HasKey("T2BestTime"));
		calc.timer = 79.5f;
		PlayerLoop.Frame();
		Assert.Equal("1:19", PlayerPrefs.GetString("T2BestTime"));
		Assert.Equal(79.5f, PlayerPrefs.GetFloat("T2BestTimer"));
		Assert.False(PlayerPrefs.HasKey("T1BestTimer"));
	}

	[Fact]
	public void AnUnknownPlaceAwardsNothing () {
		Line();
		// A negative timer, place 0 and an unknown position text are expected to leave the text as
		// it is, pay nothing and draw no prize amount.
		fin.timer = -1;
		CalcPosition.position = 0;
		finish.Position = "none";
		PlayerLoop.Frames(2);
		Assert.Equal("none", finish.Position);
		Assert.Equal(0, PlayerPrefs.GetInt("AvailCash"));
		Assert.DoesNotContain(GUI.drawn, d => d is string && ((string)d).StartsWith("$"));
	}

	[Fact]
	public void PlaceComesFromLapsCheckpointsAndDistances () {
		// This test uses its own finish and an enabled CalcPosition, without Line.
		finish line = Off(Make("Line").AddComponent<finish>());
		calc = Make("HUD").AddComponent<CalcPosition>();
		calc.FinishScript = line;
		calc.PosFont = new GUIStyle();
		calc.TimeFont = new GUIStyle();
		calc.AI1Pos = Off(Make("AI1").AddComponent<AI1Position>());
		calc.AI2Pos = Off(Make("AI2").AddComponent<AI2Position>());
		calc.AI3Pos = Off(Make("AI3").AddComponent<AI3Position>());
		CarPosition car = Off(Make("Car").AddComponent<CarPosition>());
		calc.CarPos = new[] { car };
		// The player and AI1 are on lap 2 with the player at checkpoint 4. AI1 is at checkpoint 6,
		// AI2 is a lap behind, and AI3 is at checkpoint 8 with distance 5. These are expected to
		// rank the player second of four.
		line.CarLaps = line.AI1Laps = line.AI3Laps = 2;
		line.AI2Laps = 1;
		car.CheckpointIndex = 4;
		car.CarDistance = 10;
		calc.AI1Pos.CheckpointIndex = 6;
		calc.AI3Pos.CheckpointIndex = 8;
		calc.AI3Pos.AIDistance = 5;
		// The timer is set one frame short, so after one frame it reads 125.7 and shows as "2:05".
		calc.timer = 125.7f - PlayerLoop.frameTime;
		PlayerLoop.Frame();
		Assert.Equal(new object[] { "2/4", "2:05" }, GUI.drawn);
		// Once Laps is set, the drawn pair becomes place and lap text. With AI3's distance at 20,
		// the player is expected to rank first.
		PlayerPrefs.SetInt("Laps", 1);
		calc.AI3Pos.AIDistance = 20;
		PlayerLoop.Frame();
		Assert.Equal(new object[] { "1/4", "2/2" }, GUI.drawn);
		// A third lap for AI1 puts it ahead again.
		line.AI1Laps = 3;
		PlayerLoop.Frame();
		Assert.Equal("2/4", GUI.drawn[0]);
		// Once the player has finished, nothing is drawn.
		line.CarEnd = true;
		PlayerLoop.Frame();
		Assert.Empty(GUI.drawn);
	}

	[Fact]
	public void CarCountsOnlyTheNextCheckpointOnceAndRestartsAfterALap () {
		GameObject point0 = Box("Point0", 0, 0, "CheckPoint", true).gameObject;
		GameObject point1 = Box("Point1", 0, 50, "CheckPoint", true).gameObject;
		GameObject car = Car("Player", "PlayerCar", 0, -20);
		finish line = Off(Make("Line").AddComponent<finish>());
		CarPosition pos = car.AddComponent<CarPosition>();
		pos.ChkPoint = point0;
		pos.finishScript = line;
		// One flag per checkpoint. A set flag marks that checkpoint as already counted.
		pos.checkPointFlag = new bool[18];
		PlayerLoop.Frame();
		// Entering point1 before point0 is expected not to count.
		Cross(car, 0, 50);
		Assert.Equal(0, pos.CheckpointIndex);
		// Entering point0 twice is expected to count it only once and to move the target to
		// point1.
		Cross(car);
		Cross(car);
		Assert.Equal(1, pos.CheckpointIndex);
		Assert.Same(point1, pos.ChkPoint);
		// A new lap is expected to reset the index, the target and the first flag.
		line.CarLaps = 2;
		PlayerLoop.Frame();
		Assert.Equal(0, pos.CheckpointIndex);
		Assert.Same(point0, pos.ChkPoint);
		Assert.False(pos.checkPointFlag[0]);
		// With the flag set again by hand, passing point0 is expected not to count.
		pos.checkPointFlag[0] = true;
		Cross(car);
		Assert.Equal(0, pos.CheckpointIndex);
		// On level 3 an index of 22 is expected to wrap on any trigger entry, here even the car's
		// own collider.
		Application.loadedLevel = 3;
		pos.CheckpointIndex = 22;
		pos.OnTriggerEnter(car.GetComponent<Collider>());
		Assert.Equal(0, pos.CheckpointIndex);
	}

	[Fact]
	public void LapsCountsEachComputerCarAndResetsOnStart () {
		// A leftover count is expected to be zeroed on the first frame.
		laps.AI2Laps = 5;
		laps counter = Box("Line", 0, 0, trigger: true, size: 4).gameObject.AddComponent<laps>();
		GameObject[] entrants = { Car("AI1", "AI", 0, -20), Car("AI2", "AI", 0, -30), Car("AI3", "AI", 0, -40), Car("Player", "PlayerCar", 0, -50) };
		PlayerLoop.Frame();
		Assert.Equal(0, laps.AI2Laps);
		foreach (GameObject car in entrants) Cross(car);
		// Each computer car crosses once and is expected to get exactly one lap. By the end lapes
		// is set.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { laps.AI1Laps, laps.AI2Laps, laps.AI3Laps });
		Assert.True(counter.lapes);
	}

	[Fact]
	public void FinishedCarsHideAndThePlayerIsRankedByCarsAcross () {
		GameObject line = Box("Line", 0, 0, trigger: true, size: 4).gameObject;
		line.AddComponent<laps>();
		DisableCollider hide = line.AddComponent<DisableCollider>();
		GameObject ai3 = Car("AI3", "AI", 0, -20), player = Car("Player", "PlayerCar", 0, -30);
		// Only AI3 has a body to toggle. It starts hidden, shows on the first crossing and hides
		// on the second.
		hide.AI1 = hide.AI2 = new GameObject[0];
		hide.AI3 = new[] { Make("AI3 body") };
		hide.AI3[0].SetActive(false);
		PlayerLoop.Frame();
		Cross(ai3);
		Assert.True(hide.AI3[0].activeSelf);
		Cross(ai3);
		Assert.False(hide.AI3[0].activeSelf);
		Cross(player);
		// With AI3 already across, the player is expected to be ranked second, and the finish
		// position text to read "2ND".
		Assert.Equal(2, DisableCollider.playerRank);
		Assert.Equal("2ND", finish.Position);
	}

	[Fact]
	public void CountdownShowsThreeTwoOneGoThenStartsTheCars () {
		PlayerPrefs.SetFloat("MusicVol", 0.5f);
		GameObject go = Make("Counter");
		AudioSource audio = go.AddComponent<AudioSource>();
		Counter counter = go.AddComponent<Counter>();
		GameObject[] shown = { Make("3"), Make("2"), Make("1"), Make("GO") };
		foreach (GameObject digit in shown) digit.SetActive(false);
		counter.Digit3Object = shown[0];
		counter.Digit2Object = shown[1];
		counter.Digit1Object = shown[2];
		counter.TexGO = shown[3];
		// Each clip is named after its digit, so the order of one-shot sounds can be read by name.
		counter.clip = shown.Select(digit => new AudioClip { name = digit.name }).ToArray();
		counter.AI1 = Off(Make("AI1").AddComponent<AICarScript>());
		counter.AI2 = Off(Make("AI2").AddComponent<AICarScript>());
		counter.AI3 = Off(Make("AI3").AddComponent<AICarScript>());
		counter.Car = Off(Make("Car").AddComponent<CarControl>());
		counter.Pouche = Off(Make("Pouche").AddComponent<CarControl>());
		counter.Oldcar = Off(Make("Oldcar").AddComponent<CarControl>());
		counter.Audi = Off(Make("Audi").AddComponent<CarControl>());
		List<string> seen = new List<string>(), played = new List<string>();
		// Frames run until AI1 is switched on, with 200 as the limit.
		for (int i = 0; i < 200 && !counter.AI1.enabled; i++) {
			PlayerLoop.Frame();
			if (audio.lastOneShot != null) played.Add(audio.lastOneShot.name);
			audio.lastOneShot = null;
			// Concatenating with an empty string turns "no active object" into an empty string.
			string now = shown.FirstOrDefault(digit => digit.activeSelf) + "";
			// Only changes are recorded, so each stage of the countdown appears once whatever its
			// length.
			if (seen.LastOrDefault() != now) seen.Add(now);
		}
		Assert.Equal(new[] { "", "3", "2", "1", "GO", "" }, seen);
		Assert.Equal(new[] { "3", "2", "1", "GO" }, played);
		Behaviour[] started = { counter.AI1, counter.AI2, counter.AI3, counter.Car, counter.Pouche, counter.Oldcar, counter.Audi };
		Assert.All(started, b => Assert.True(b.enabled));
		Assert.True(audio.isPlaying);
		Assert.Equal(0.5f, audio.volume);
		// Once started, the counter is expected not to switch a car back on after the car is
		// turned off.
		counter.AI1.enabled = false;
		PlayerLoop.Frame();
		Assert.False(counter.AI1.enabled);
	}
}
