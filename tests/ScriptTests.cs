/*
 * Covers the smaller scene scripts one at a time: the barrier swap, the delayed finishing line,
 * the lap timer, the coin rotator, the skidmark mesh and the display-ad calls. Each test builds
 * objects with the SceneTest helpers, steps PlayerLoop and asserts on active flags, angles, drawn
 * GUI text, mesh data or recorded AdController calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests : SceneTest {
	[Fact]
	public void BarrierSwapsWhenACarEnters () {
		// The player car's entry is expected to hide the barrier and the last two checkpoint
		// groups, and to show barrier1 and CheckPoints.
		BarrierCollider barrier = Box("Barrier", 0, 0, trigger: true, size: 4).gameObject.AddComponent<BarrierCollider>();
		GameObject[] parts = { Make("barrier"), Make("barrier1"), Make("CheckPoints"), Make("ChkPoints7"), Make("ChkPoints8") };
		parts[1].SetActive(false);
		parts[2].SetActive(false);
		barrier.barrier = parts[0];
		barrier.barrier1 = parts[1];
		barrier.CheckPoints = parts[2];
		barrier.ChkPoints7 = parts[3];
		barrier.ChkPoints8 = parts[4];
		Cross(Car("Player", "PlayerCar", 0, -20));
		Assert.Equal(new[] { false, true, true, false, false }, parts.Select(p => p.activeSelf));
	}

	[Fact]
	public void FinishingLineAppearsAfter25Seconds () {
		GameObject line = Make("FinishingLine");
		Make("Start").AddComponent<startpoint>().FinishingLine = line;
		// At the 1/30 s frame that the timer test implies, 747 frames is 24.9 s and 753 frames is
		// 25.1 s, so these bracket the 25 second mark.
		PlayerLoop.Frames(747);
		Assert.False(line.activeSelf);
		PlayerLoop.Frames(6);
		Assert.True(line.activeSelf);
	}

	[Fact]
	public void LapTimerCountsScaledTimeAndShowsIt () {
		LapTimer lap = Make("Timer").AddComponent<LapTimer>();
		// At half speed, 30 frames of 1/30 s count 0.5 s.
		Time.timeScale = 0.5f;
		PlayerLoop.Frames(30);
		Assert.Equal(0.5f, lap.timer, 4);
		Assert.Equal(new object[] { "Time : " + lap.timer }, GUI.drawn);
	}

	[Fact]
	public void RotatorTurns20DegreesASecond () {
		// 30 frames make one second, so the coin turns 20 degrees.
		rotator coin = Make("Coin").AddComponent<rotator>();
		PlayerLoop.Frames(30);
		Assert.Equal(20, coin.transform.localEulerAngles.y, 3);
	}

	[Fact]
	public void SkidmarksBuildAQuadBetweenLinkedSections () {
		Skidmarks skid = Make("Skidmarks").AddComponent<Skidmarks>();
		Vector3 up = new Vector3(0, 1, 0);
		// The second section links to the first. Its intensity of 2 is expected to show as alpha
		// 1, next to the first section's 0.5. A negative intensity is rejected with -1.
		int first = skid.AddSkidMark(new Vector3(0, 0, 0), up, 0.5f, 1, -1);
		Assert.Equal(1, skid.AddSkidMark(new Vector3(0, 0, 1), up, 2, 1, first));
		Assert.Equal(-1, skid.AddSkidMark(up, up, -1, 1, -1));
		PlayerLoop.Frame();
		Mesh mesh = skid.GetComponent<MeshFilter>().mesh;
		Vector3 left = new Vector3(-0.5f, 0.02f, 1), right = new Vector3(0.5f, 0.02f, 1);
		Assert.Equal(new[] { left, right, left, right }, mesh.vertices);
		// The two linked sections make one quad from two triangles.
		Assert.Equal(new[] { 0, 2, 1, 2, 3, 1 }, mesh.triangles);
		Assert.Equal(new[] { 0.5f, 0.5f, 1, 1 }, mesh.colors.Select(c => c.a));
	}

	[Fact]
	public void SkidmarksReuseTheOldestSlotAndFadeOldSections () {
		Skidmarks skid = Make("Skidmarks").AddComponent<Skidmarks>();
		// Awake is called again so that the smaller maxMarks of 4 takes effect.
		skid.maxMarks = 4;
		skid.Awake();
		int last = -1;
		for (int i = 0; i < 6; i++) last = skid.AddSkidMark(new Vector3(0, 0, i), new Vector3(0, 1, 0), 1, 1, last);
		PlayerLoop.Frame();
		Mesh mesh = skid.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector3(-0.5f, 0.02f, 4), mesh.vertices[2]);
		// After six marks in four slots, the older vertices are expected at half alpha and the
		// newest at full.
		Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 0.5f, 1, 1, 1, 1 }, mesh.colors.Select(c => c.a));
	}

	[Fact]
	public void DisplayAdIsInitialisedCachedAndLoadedAgainOnFailure () {
		// The call list is static, so it is cleared before this test.
		AdController.calls.Clear();
		LeadboltAd.loadDisplayAd();
		Make("Ad").AddComponent<LeadboltAd>().onModuleFailedEvent();
		// Both the first load and the reload after a failure are expected to make the same three
		// calls in this order.
		string[] once = { "initAdWithSectionId YOUR_SECTION_ID display", "loadAdToCache", "loadAd" };
		Assert.Equal(once.Concat(once), AdController.calls);
	}
}
