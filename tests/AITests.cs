/*
 * Exercises the computer-driven car scripts through the stubbed player loop: each test builds
 * cars, routes and boxes with the SceneTest helpers, steps one or more frames, and asserts on
 * wheel angles, torques, waypoint indices, positions and drawn gizmo lines. Route makes the group
 * transform itself waypoint zero, with its children after it. AICar gives every car four wheels of
 * radius 0.4, gear ratios 20, 40 and 60, and a disabled Counter. The SceneTest constructor resets
 * lap counts and CalcPosition.position, so tests can set that static state freely.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AITests : SceneTest {
	[Fact]
	public void CarSteersAlongItsRouteAndWraps () {
		// The car starts at the origin, so the first waypoint lies diagonally ahead and to the
		// right, and the second lies straight on from it.
		Transform route = Route(new Vector3(30, 0, 30), new Vector3(30, 0, 100));
		AICarScript ai = AICar("AI1", route);
		PlayerLoop.Frame();
		// The group transform is itself the first entry of path, which is why two points give a
		// length of 2.
		Assert.Equal(2, ai.path.length);
		Assert.Same(route, ai.path[0]);
		Assert.Equal(10.607f, ai.wheelFL.steerAngle, 3);
		Assert.Equal(ai.wheelFL.steerAngle, ai.wheelFR.steerAngle);
		Assert.Equal(0, ai.currentPathObj);
		// At 15 units short of waypoint 0 the index is expected to move to 1. At 10 units short of
		// the last waypoint it wraps to 0 instead of running past the end.
		ai.transform.position = new Vector3(30, 0, 15);
		PlayerLoop.Frame();
		Assert.Equal(1, ai.currentPathObj);
		ai.transform.position = new Vector3(30, 0, 90);
		PlayerLoop.Frame();
		Assert.Equal(0, ai.currentPathObj);
	}

	[Fact]
	public void CarDrivesToTopSpeedWithBoostWhileThePlayerLeads () {
		AICarScript ai = AICar("AI1", Route(new Vector3(0, 0, 100)));
		// Braking is switched on together with control, and the assertions expect full torque and
		// the lit brake material in the same frame.
		ai.isControll = true;
		ai.isBreaking = true;
		// This rpm is picked so that, with the 0.4 wheel radius, the car reports exactly 45 speed
		// and its engine pitch comes out at 2.25.
		ai.wheelRL.rpm = 312.5f;
		PlayerLoop.Frame();
		Assert.Equal(45, ai.currentSpeed);
		Assert.Equal(50, ai.wheelRR.motorTorque);
		Assert.Equal(2.25f, ai.GetComponent<AudioSource>().pitch);
		Assert.Same(ai.activeBreakLight, ai.breakingMesh.material);
		// A far higher rpm is expected to cut the drive torque to zero.
		ai.wheelRL.rpm = 2000;
		PlayerLoop.Frame();
		Assert.Equal(0, ai.wheelRR.motorTorque);
		// With the player first, two frames are expected to give the boosted top speed of 190 and
		// torque of 54. Putting the player second brings back 150 and 50.
		CalcPosition.position = 1;
		PlayerLoop.Frames(2);
		Assert.Equal(new float[] { 190, 54 }, new[] { ai.topSpeed, ai.maxTorque });
		CalcPosition.position = 2;
		PlayerLoop.Frame();
		Assert.Equal(new float[] { 150, 50 }, new[] { ai.topSpeed, ai.maxTorque });
	}

	[Fact]
	public void StandingCarRespawnsAtThePreviousWaypoint () {
		AICarScript ai = AICar("AI1", Route(new Vector3(0, 0, 100), new Vector3(50, 0, 100), new Vector3(100, 0, 100)));
		// A 30 degree roll is expected to be levelled to zero on the first frame.
		ai.transform.localEulerAngles = new Vector3(0, 0, 30);
		PlayerLoop.Frame();
		Assert.Equal(0, ai.transform.localEulerAngles.z);
		// The car is held still with index 2 as its target. After 80 frames it has not moved.
		// After 15 more it is expected to be placed on waypoint 1, the one before its target.
		ai.currentPathObj = 2;
		PlayerLoop.Frames(80);
		Assert.Equal(new Vector3(0, 0, 0), ai.transform.position);
		PlayerLoop.Frames(15);
		Assert.Equal(new Vector3(50, 0, 100), ai.transform.position);
	}

	[Fact]
	public void SensorsBrakeAndSteerRoundARoadBlock () {
		AICarScript ai = AICar("AI1", Route(new Vector3(0, 0, 100)));
		// A 4 unit RoadBlock box sits 6 units straight ahead on the car's way to z 100. The
		// sensors are expected to give each rear wheel 10 brake torque and to turn both front
		// wheels to 50.
		Box("Block", 0, 6, "RoadBlock", size: 4);
		PlayerLoop.Frame();
		Assert.Equal(new float[] { 10, 10 }, new[] { ai.wheelRL.brakeTorque, ai.wheelRR.brakeTorque });
		Assert.Equal(new float[] { 50, 50 }, new[] { ai.wheelFL.steerAngle, ai.wheelFR.steerAngle });
	}

	[Fact]
	public void BrakeSectorBrakesAFastCarUntilItLeaves () {
		// The 10 unit trigger surrounds the car at the origin. The car's own script is off, so
		// only the sector acts on it.
		AIBrakeSector sector = Box("Sector", 0, 0, trigger: true, size: 10).gameObject.AddComponent<AIBrakeSector>();
		sector.maxBreakTorque = 80;
		sector.minCarSpeed = 60;
		AICarScript ai = Off(AICar("AI1", Route(new Vector3(0, 0, 100))));
		// 100 is above minCarSpeed of 60, so the sector brakes the car with its maxBreakTorque of
		// 80.
		ai.currentSpeed = 100;
		PlayerLoop.Frames(2);
		Assert.True(ai.inSector && ai.isBreaking);
		Assert.Equal(new float[] { 80, 80 }, new[] { ai.wheelRL.brakeTorque, ai.wheelRR.brakeTorque });
		// Dropping below 60 clears inSector and the brake torque. isBreaking is only checked as
		// cleared after the car leaves the box at z 50.
		ai.currentSpeed = 40;
		PlayerLoop.Frame();
		Assert.False(ai.inSector);
		Assert.Equal(new float[] { 0, 0 }, new[] { ai.wheelRL.brakeTorque, ai.wheelRR.brakeTorque });
		ai.transform.position = new Vector3(0, 0, 50);
		PlayerLoop.Frame();
		Assert.False(ai.isBreaking);
	}

	[Fact]
	public void RaceSteeringDrivesItsRouteAndStopsAFinishedCar () {
		// AI3's own script is off. The assertions at the end still expect its wheels to be set
		// once AI3 has done three laps.
		AICarScript ai3 = Off(AICar("AI3", Route(new Vector3(0, 0, 100))));
		AICarScript car = Off(AICar("Racer", Route(new Vector3(30, 0, 30))));
		// The steering script is a separate component, so it gets its own copies of the route,
		// wheels, brake mesh and gear ratios.
		AIRaceSteering steering = car.gameObject.AddComponent<AIRaceSteering>();
		steering.pathGroup = car.pathGroup;
		steering.wheelFL = car.wheelFL;
		steering.wheelFR = car.wheelFR;
		steering.wheelRL = car.wheelRL;
		steering.wheelRR = car.wheelRR;
		steering.breakingMesh = car.breakingMesh;
		steering.gearRatio = car.gearRatio;
		steering.isControll = true;
		car.wheelRL.rpm = 312.5f;
		PlayerLoop.Frame();
		Assert.Equal(10.607f, car.wheelFL.steerAngle, 3);
		Assert.Equal(50, car.wheelRL.motorTorque);
		// At the same rpm this script is expected to give pitch 1.25, not the 2.25 that
		// AICarScript gives. Doubling the rpm gives 3.5.
		Assert.Equal(1.25f, car.GetComponent<AudioSource>().pitch);
		car.wheelRL.rpm = 625;
		PlayerLoop.Frame();
		Assert.Equal(3.5f, car.GetComponent<AudioSource>().pitch);
		laps.AI3Laps = 3;
		PlayerLoop.Frame();
		Assert.Equal(new float[] { 25, 100 }, new[] { ai3.wheelFL.steerAngle, ai3.wheelFR.brakeTorque });
	}

	[Fact]
	public void WheelSitsOnTheGroundOrHangsAtFullSuspension () {
		// The wheel centre is at height 1, with radius 0.4 and 0.3 of suspension travel.
		WheelCollider wheel = Make("Wheel").AddComponent<WheelCollider>();
		wheel.transform.position = new Vector3(0, 1, 0);
		wheel.radius = 0.4f;
		wheel.suspensionDistance = 0.3f;
		AIWheelCoillider mesh = Make("WheelMesh").AddComponent<AIWheelCoillider>();
		mesh.myWheelCollider = wheel;
		// The 1 unit ground box has its top at 0.5, so the mesh sits one radius above it at 0.9.
		// Without ground it hangs at full travel, 1 - 0.3 = 0.7.
		GameObject ground = Box("Ground", 0, 0, size: 1).gameObject;
		PlayerLoop.Frame();
		Assert.Equal(0.9f, mesh.transform.position.y, 4);
		ground.SetActive(false);
		PlayerLoop.Frame();
		Assert.Equal(0.7f, mesh.transform.position.y, 4);
	}

	[Fact]
	public void PathDrawsLinesBetweenConsecutiveWaypoints () {
		Vector3 a = new Vector3(0, 0, 0), b = new Vector3(0, 0, 10), c = new Vector3(10, 0, 10), d = new Vector3(10, 0, 0);
		// The four points form a square, and OnDrawGizmos is called twice.
		AIPath path = Route(a, b, c, d).gameObject.AddComponent<AIPath>();
		path.rayColor = Color.red;
		path.OnDrawGizmos();
		path.OnDrawGizmos();
		Assert.Equal(Color.red, Gizmos.color);
		Vector3[] loop = { a, b, b, c, c, d, d, a };
		// The expected lines include the closing segment from d back to a. Both calls' lines are
		// expected to collect in Gizmos.lines in order.
		Assert.Equal(loop.Concat(loop), Gizmos.lines.SelectMany(line => line));
	}

	[Fact]
	public void DetectorKeepsLeftAndRightExclusive () {
		AICarDetector detector = Make("Detector").AddComponent<AICarDetector>();
		// Both sides are set at once, and one frame is expected to keep right and clear left.
		detector.thisRight = detector.thisLeft = true;
		PlayerLoop.Frame();
		Assert.True(detector.thisRight && !detector.thisLeft);
	}

	[Theory]
	[InlineData(typeof(AI1Position))]
	[InlineData(typeof(AI2Position))]
	[InlineData(typeof(AI3Position))]
	public void PositionFollowsCheckpointsAndRestartsAfterTheLap (Type type) {
		// Checkpoint triggers sit at z 0 and z 50, and the car starts 20 units before the first.
		GameObject point0 = Box("Point0", 0, 0, "CheckPoint", true).gameObject;
		GameObject point1 = Box("Point1", 0, 50, "CheckPoint", true).gameObject;
		GameObject car = Car("AI1", "AI", 0, -20);
		finish fin = Off(Make("Line").AddComponent<finish>());
		// dynamic lets one body reach the members that each position class declares under the same
		// names.
		dynamic pos = car.AddComponent(type);
		pos.ChkPoint = point0;
		pos.FinishScript = fin;
		PlayerLoop.Frame();
		car.transform.position = new Vector3(0, 0, 0);
		PlayerLoop.Frames(2);
		// After the car enters point0, the next target is point1, and AIDistance is expected to be
		// the 50 units from the car at the origin to it.
		Assert.Equal(2, (int)pos.CheckpointIndex);
		Assert.Same(point1, pos.ChkPoint);
		Assert.Equal(50, (float)pos.AIDistance, 3);
		// Giving every car two laps is expected to send the index and target back to the first
		// checkpoint.
		fin.AI1Laps = fin.AI2Laps = fin.AI3Laps = 2;
		PlayerLoop.Frame();
		Assert.Equal(0, (int)pos.CheckpointIndex);
		Assert.Same(point0, pos.ChkPoint);
		// On level 5 an index of 28 is expected to wrap to 0 on the next frame. On level 4 an
		// index of 18 wraps when point0 is entered.
		Application.loadedLevel = 5;
		pos.CheckpointIndex = 28;
		PlayerLoop.Frame();
		Assert.Equal(0, (int)pos.CheckpointIndex);
		Application.loadedLevel = 4;
		pos.CheckpointIndex = 18;
		pos.OnTriggerEnter(point0.GetComponent<Collider>());
		Assert.Equal(0, (int)pos.CheckpointIndex);
	}
}
