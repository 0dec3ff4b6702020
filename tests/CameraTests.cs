/*
 * xUnit checks that drive the scene through Play. Each test restarts the scene, then feeds axis
 * values, calls and presses as text commands and advances time with wait. It then reads
 * transforms, timeScale, texts or fields to see that the cameras, the car and the tracker demo
 * behave as expected over time.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
	static Transform At(string path) => Play.Find(path).transform;
	static float Gap(Transform a, Transform b) => Vector3.Distance(a.position, b.position);

	[Fact]
	public void BattleCameraEasesToItsStartThenMovesTurnsAndShakesWithinItsLimits()
	{
		Play.Start();
		var camera = At("MainCamera");
		Play.Run("wait 2.6");
		Assert.InRange(Gap(camera, At("CameraStart")), 0, 1);
		Play.Run("axis Vertical 1 1", "wait 2");
		Assert.True(camera.position.z > -10);
		Play.Run("wait 10");
		// After twelve seconds of forward input the camera sits at z = 40 to two decimals, so
		// forward movement stops there.
		Assert.Equal(40, camera.position.z, 2);
		Play.Run("axis Vertical 1 0", "axis Mouse X 1", "wait 3");
		// Rotating (0, 0, 1) by the camera rotation gives its facing; an x of at least 0.5 means
		// it has turned at least 30 degrees to the right.
		Assert.InRange((camera.rotation * new Vector3(0, 0, 1)).x, 0.5f, 1);
		Play.Run("axis Mouse X 0", "wait 3");
		var rest = camera.position;
		Play.Run("call MainCamera CameraShake", "wait 0.5");
		// Half a second into the shake the camera has left its rest point, but by less than 0.7;
		// at 1.1 seconds the two-decimal strings show it is back at rest.
		Assert.InRange(Vector3.Distance(rest, camera.position), 0.001f, 0.7f);
		Play.Run("wait 0.6");
		Assert.Equal(rest.ToString(), camera.position.ToString());
	}

	[Fact]
	public void PlacementCameraGlidesToItsStartThenPansAndGlidesToTheFixedView()
	{
		Play.Start();
		var camera = At("PlacementCamera");
		Play.Run("axis Horizontal 1", "wait 2");
		// While the camera is still gliding to StartPos, Horizontal input leaves x at 0; only once
		// it has arrived do four seconds of input take it to x = 20.
		Assert.Equal(0, camera.position.x, 2);
		Assert.True(Gap(camera, At("StartPos")) > 0.5f);
		Play.Run("axis Horizontal 0", "wait 3");
		Assert.InRange(Gap(camera, At("StartPos")), 0, 0.2f);
		Play.Run("axis Horizontal 1", "axis Vertical 3 1", "wait 4");
		Assert.Equal(20, camera.position.x, 2);
		Assert.True(camera.position.z > -4);
		Play.Run("axis Vertical 3 0", "call PlacementCamera ToFixCamera", "wait 3.1");
		Assert.InRange(Gap(camera, At("FixPos")), 0, 3);
		// ToFixMoveableCamera makes the camera respond to Horizontal input again: one second of -1
		// brings x below 5.
		Play.Run("axis Horizontal 0", "call PlacementCamera ToFixMoveableCamera", "axis Horizontal -1", "wait 1");
		Assert.True(camera.position.x < 5);
	}

	[Fact]
	public void ActionCameraCutsToTheTargetInSlowMotionThenHandsBack()
	{
		Play.Start();
		Play.Run("call ActionCamera SetTarget Barrels", "wait 0.1");
		Assert.False(Play.Find("MainCamera").activeSelf);
		Assert.Equal(0.2f, Time.timeScale);
		Assert.Contains("WaveCall is blocked by its canvas group", Play.Run("press Canvas/WaveScreen/WaveCall"));
		var toTarget = At("Barrels").position - At("ActionCamera").position;
		// Scaling the camera's forward by the distance to Barrels and subtracting the real offset
		// leaves a near-zero vector only when the camera looks straight at them.
		Assert.InRange(Vector3.SqrMagnitude(At("ActionCamera").rotation * new Vector3(0, 0, 1) * toTarget.magnitude - toTarget), 0, 0.01f);
		Play.Run("wait 3.7");
		Assert.False(Play.Find("MainCamera").activeSelf);
		// The handback falls between 3.8 s of waiting (0.1 + 3.7) and 4.1 s.
		Play.Run("wait 0.3");
		Assert.True(Play.Find("MainCamera").activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Play.Find("ActionCamera").activeSelf);
		Play.Run("press Canvas/WaveScreen/WaveCall");
		Assert.Equal("WAVE: 1 / 3", Play.Get<UnityEngine.UI.Text>("Canvas/WaveCount").text);
	}

	[Fact]
	public void CarDrivesToARandomWaypointAndIsSentOnWhenItEntersOne()
	{
		Play.Start();
		UnityEngine.Random.InitState(1);
		var car = Play.Get<CityTrafficAI>("Car");
		var first = car.Target;
		Assert.Same(Play.Find("Traffic").transform, first.parent);
		Play.Run("wait 1");
		Assert.Equal(first.position.ToString(), car.Agent.destination.ToString());
		Assert.True(Gap(car.transform, first) < Gap(At("Traffic"), first));
		// Up to 200 steps of 0.05 s (ten seconds) let the car come within 1.5 of its first
		// waypoint; after that its target must have changed and the agent's destination must
		// follow it.
		for (int i = 0; i < 200 && Gap(car.transform, first) > 1.5f; i++)
			Play.Run("wait 0.05");
		Assert.NotSame(first, car.Target);
		Assert.Equal(car.Target.position.ToString(), car.Agent.destination.ToString());
	}

	[Fact]
	public void TrackerDemoLogsEachZombieThatLeavesItOnlyWhileEnabled()
	{
		Play.Start();
		string output = Play.Run("press Canvas/WaveScreen/WaveCall", "wait 6");
		Assert.Contains("OnNotDetected triggered for tracker 'Tracker (TargetTracker)' by target 'Zombie(Clone)'.", output);
		// Disabling the demo component must silence the messages for the next 30 seconds.
		Play.Get<DemoAreaTargetTrackerOnNotDetected>("Tracker").enabled = false;
		Assert.DoesNotContain("OnNotDetected", Play.Run("wait 30"));
	}
}
