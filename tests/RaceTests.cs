/*
 * Plays each race mode through the Game fixture, mostly starting from Game.Race, which leaves the
 * player's car on the grid with the intro skipped and the countdown done. Scripted host lines then
 * tilt, touch, press buttons, set speeds and slips, and fire trigger enters and hits. The tests
 * read back the car, the race managers and the GameplayUI labels. In the levels used, 1 is a
 * Classic lap race, 2 a Countdown time trial, 3 a Drift and 4 a knockdown; wins raise
 * UserData.UnlockedLevel and losses leave it unchanged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Shortcut to the in-race UI of whichever race is loaded now.
	/// </summary>
	static GameplayUI UI { get { return GameplayUI.Instance; } }

	[Fact]
	public void RaceStartsAfterTheIntroWhichATouchSkipsAndACountdown()
	{
		using var game = new Game();
		// At 4.5 seconds after Start the Classic scene is up but still in its intro, so the race
		// UI is hidden.
		game.Run("wait 4", "click 1", "click Start", "wait 4.5");
		Assert.Equal("Classic", Application.loadedLevelName);
		Assert.False(Game.Shows("GameplayUI"));

		// A touch skips the intro and starts the countdown at 3 with the start sound; two seconds
		// later it reads 1 and racing is still off, and 1.1 seconds more starts the race.
		game.Run("touch 640 600", "untouch");
		Assert.True(Game.Shows("GameplayUI"));
		Assert.Equal("3", UI.TimerLabel.text);
		Assert.Equal(PlayerCar.Instance.Sounds.Start, PlayerCar.Instance.audio.clip);
		Assert.True(SmoothFollow.Instance.enabled);
		game.Run("wait 2");
		Assert.Equal("1", UI.TimerLabel.text);
		Assert.False(Singleton<GameManager>.Instance.Race);

		game.Run("wait 1.1");
		Assert.True(Singleton<GameManager>.Instance.Race);
		Assert.False(Game.Shows("TimerLabel"));
		Assert.Equal(PlayerCar.Instance.Sounds.Main, PlayerCar.Instance.audio.clip);
		Assert.False(Object.FindObjectsOfType<GameStartCamera>()[0].enabled);

		using var untouched = new Game();
		// Without a touch, the intro ends on its own within 8.5 seconds of Start.
		untouched.Run("wait 4", "click 1", "click Start", "wait 3.5", "wait 5");
		Assert.True(Game.Shows("GameplayUI"));
	}

	[Fact]
	public void TiltSteersAndTouchZonesBrakeAndBoostTheCar()
	{
		using var game = new Game().Race(2);
		var car = PlayerCar.Instance;
		// Tilt 0.5 gives a steer input of 0.45; wheel 0 turns by 30 degrees per unit, 13.5 here,
		// while wheel 2 does not steer and wheel 3 gets full torque.
		game.Run("tilt 0.5", "wait 0.1");
		Assert.Equal(0.45f, car.SteerInput, 3);
		Assert.Equal(30 * 0.45f, car.wheels[0].ACollider.steerAngle, 2);
		Assert.Equal(0f, car.wheels[2].ACollider.steerAngle);
		Assert.Equal(car.MaxTorque, car.wheels[3].ACollider.motorTorque);
		Assert.Equal(20f, car.wheels[1].ACollider.sidewaysFriction.stiffness);
		Assert.True(Game.Shows("ResetButton"));

		// At speed 25 the sideways stiffness drops from 20 to the car's slip factor, the steering
		// turns by only minimumTurn per unit of input, and the reset button hides.
		game.Run("speed 25", "wait 0.1");
		Assert.Equal("248  KM/H", UI.SpeedLabel.text);
		Assert.Equal(car.SlipFactor, car.wheels[1].ACollider.sidewaysFriction.stiffness);
		Assert.Equal(car.minimumTurn, car.wheels[0].ACollider.steerAngle / car.SteerInput, 1);   // the least turn at speed
		Assert.False(Game.Shows("ResetButton"));

		// A touch low on the left brakes, giving input -1, brake torque on the wheels and both
		// brake visuals.
		game.Run("touch 100 100", "wait 0.1");
		Assert.True(car._braking);
		Assert.Equal(-1f, car.TorqueInput);
		Assert.True(Game.Shows("BrakeSprite"));
		Assert.True(Game.Shows("BrakeLights"));
		Assert.Equal(car.brakeTorque, car.wheels[0].ACollider.brakeTorque);
		game.Run("touch 100 600", "wait 0.1");   // the top of the screen is the buttons' area
		Assert.True(car._braking);

		// Touching low on the right fires the nitro, which is spent 3.1 seconds later; two seconds
		// without touching then refill 0.02, a rate of 0.01 per second.
		game.Run("untouch", "touch 1000 100", "wait 1");
		Assert.False(car._braking);
		Assert.True(Game.Shows("NitroGlow"));
		Assert.True(Game.Shows("NitroParticle"));
		Assert.Equal(0.2f, UI.NitroStateSprite.fillAmount, 1);
		game.Run("wait 2.1");
		Assert.False(Game.Shows("NitroGlow"));
		Assert.False(Game.Shows("NitroParticle"));
		float empty = UI.NitroStateSprite.fillAmount;
		game.Run("untouch", "wait 2");
		Assert.Equal(empty + 0.02f, UI.NitroStateSprite.fillAmount, 2);
	}

	[Fact]
	public void SteerModeWheelArrowsAndButtonsDriveTheCar()
	{
		// Control=0 starts in steer mode, with on-screen controls instead of touch zones.
		using var game = new Game("Control=0").Race(3);
		var car = PlayerCar.Instance;
		Assert.True(Game.Shows("SteerControl"));
		Assert.False(Game.Shows("TouchControl"));
		// Here tilt does not steer: a 40-pixel wheel drag gives an input between 0.1 and 0.2 in
		// size and turns the wheel graphic, and releasing the wheel zeroes both.
		game.Run("tilt 0.5", "drag Wheel 0 40");
		Assert.InRange(System.Math.Abs(car.SteerInput), 0.1f, 0.2f);
		Assert.NotEqual(Quaternion.identity.w, Game.Find("Wheel").transform.rotation.w);
		game.Run("release Wheel");
		Assert.Equal(0f, car.SteerInput);
		Assert.Equal(1f, Game.Find("Wheel").transform.rotation.w);

		// Holding Right for 0.2 seconds from zero input reaches 0.4, a ramp of 2 per second.
		game.Run("press Right", "wait 0.2");
		Assert.Equal(0.4f, car.SteerInput, 2);
		game.Run("release Right", "press Left", "wait 0.1");
		Assert.Equal(-0.2f, car.SteerInput, 2);
		game.Run("release Left", "press Nitro");
		Assert.True(Game.Shows("NitroGlow"));
		game.Run("release Nitro", "press Brake", "wait 0.1");
		Assert.True(Game.Shows("BrakeSprite"));
		Assert.Equal(-1f, car.TorqueInput);
		game.Run("release Brake");
		Assert.False(car._braking);
	}

	[Fact]
	public void AStoppedCarShowsResetAndOffRoadPutsItBackOnTheTrack()
	{
		using var game = new Game().Race(2);
		var car = PlayerCar.Instance;
		// Parked still just off the line, the car shows the reset button, and Reset puts it on the
		// track one unit up, at (1, 1, 50).
		car.transform.position = new Vector3(3.5f, 0, 52);
		game.Run("wait 0.1");
		Assert.True(Game.Shows("ResetButton"));
		game.Run("click Reset");
		Assert.Equal(new Vector3(1, 1, 50), car.transform.position);
		Assert.False(Game.Shows("ResetButton"));

		// The off-road trigger moves the car back to (1, 0, 130) at ground height and leaves its
		// body under physics.
		car.transform.position = new Vector3(20, 0, 131);
		game.Run("enter OffRoad");
		Assert.Equal(new Vector3(1, 0, 130), car.transform.position);
		Assert.False(car.rigidbody.isKinematic);
	}

	[Fact]
	public void AiCarsFollowTheirSplineAvoidObstaclesAndResetWhenStuck()
	{
		using var game = new Game().Race(1);
		// There are three AI cars; the first starts at (-3, 0, 0) heading for path object 1, and
		// at 20 units per second it moves on to object 2 within half a second, driving straight at
		// full throttle.
		var ais = Object.FindObjectsOfType<CarAI>();
		Assert.Equal(3, ais.Length);
		var runner = ais[0];
		var car = runner.GetComponent<AICar>();
		Assert.Equal(new Vector3(-3, 0, 0), car.transform.position);
		Assert.Equal(1, runner.CurrentPathObject);
		runner.rigidbody.velocity = new Vector3(0, 0, 20);
		game.Run("wait 0.5");
		Assert.Equal(2, runner.CurrentPathObject);
		Assert.Equal(2, car.TheSpline.Current);
		Assert.Equal(0f, car.SteerInput, 2);
		Assert.Equal(1f, car.TorqueInput);

		var avoider = ais[1];
		// Placed at (-1, 0, 90), the second car steers aside at its full avoid sensitivity within
		// 1.6 seconds, while the third does not.
		avoider.transform.position = new Vector3(-1, 0, 90);
		game.Run("wait 1.6");
		Assert.Equal(avoider.AvoidSenstivity, avoider._avoidSteer);
		Assert.Equal(0f, ais[2]._avoidSteer);

		var stuck = ais[2].GetComponent<AICar>();
		// Moved to (1.5, 0, 41) and left for 2.1 seconds, the third car is reset one unit up at
		// (1, 1, 40).
		stuck.transform.position = new Vector3(1.5f, 0, 41);
		game.Run("wait 2.1");
		Assert.Equal(new Vector3(1, 1, 40), stuck.transform.position);
	}

	[Fact]
	public void ClassicRaceCountsTheLapAfterTheWaypointsAndTheWinnerUnlocks()
	{
		using var game = new Game("UnlockedLevel=1").Race(1);
		var manager = ClassicRaceManager.Instance;
		// The player is the fourth and last car; the label reads place/total, a line break, then
		// lap/max.
		Assert.Equal(4, manager.Cars.Count);
		Assert.Same(PlayerCar.Instance, manager.Cars[3]);
		Assert.Equal("1/4\nLap: 1/1", UI.PlaceLabel.text);

		// Crossing the lap trigger before passing the waypoints only counts lap 1 and ends
		// nothing.
		game.Run("enter LapTrigger");
		Assert.Equal(1, manager.Places[3].Lap);
		Assert.False(Game.Shows("WinWindow"));

		// One second at speed 30 passes four waypoints; moving AI car 2 ahead drops the player to
		// second place.
		game.Run("speed 30", "wait 1");
		Assert.Equal(4, manager.LapsWayPoints[0].WayPoint);
		Assert.Equal("1/4\nLap: 1/1", UI.PlaceLabel.text);
		manager.Cars[2].transform.position = new Vector3(1, 0, 45);   // ahead in its own lane
		game.Run("wait 0.02");
		Assert.Equal("2/4\nLap: 1/1", UI.PlaceLabel.text);
		// After more driving, the trigger finishes the one-lap race as a win: level 2 unlocks, the
		// manager stops and the car keeps full throttle.
		game.Run("wait 5.5", "enter LapTrigger");
		Assert.True(Game.Shows("WinWindow"));
		Assert.False(Game.Shows("GameUi"));
		Assert.Equal(2, UserData.UnlockedLevel);
		Assert.Contains("Level 1 Complete", game.Log.ToString());
		Assert.False(manager.enabled);
		game.Run("wait 0.1");
		Assert.Equal(1f, PlayerCar.Instance.TorqueInput);
	}

	[Fact]
	public void ClassicRaceIsLostWhenAnAiCarFinishesFirstAndLapsCountUpToTheLast()
	{
		using var game = new Game("UnlockedLevel=1");
		game.Run("wait 4", "click 1");
		// The lap count of the chosen level is raised to 2 before the race is loaded.
		GameTools.Level.LapMax = 2;
		game.Race(1);
		var manager = ClassicRaceManager.Instance;
		var player = PlayerCar.Instance;
		// One frame per waypoint walks the player along the whole path, so the next trigger
		// counts.
		foreach (var point in manager.Waypoints.path)
		{
			player.transform.position = point.position;
			game.Run("wait 0.02");
		}
		// That crossing starts lap 2 of 2 and sets the lap's waypoint count back to 0.
		game.Run("enter LapTrigger", "wait 0.02");
		Assert.Equal(2, manager.Places[3].Lap);
		Assert.Equal(0, manager.LapsWayPoints[1].WayPoint);
		Assert.Equal("Lap: 2/2", UI.PlaceLabel.text.Split('\n')[1]);

		string ai = manager.Cars[0].name;
		// An AI car enters its own lap 2 and then races ahead at speed 50 while the player waits
		// at the first waypoint, leaving the player second.
		game.Run("enter LapTrigger " + ai);
		Assert.Equal(2, manager.Places[0].Lap);
		player.transform.position = manager.Waypoints.path[0].position;
		game.Run("speed 50 " + ai, "wait 2");
		Assert.Equal("2/4", UI.PlaceLabel.text.Split('\n')[0]);
		// The AI car's next crossing ends the race as a loss, with level 1 still the highest
		// unlocked.
		game.Run("wait 2", "enter LapTrigger " + ai);
		Assert.Equal(19, manager.LapsWayPoints[1].WayPoint);
		Assert.True(Game.Shows("GameOverWindow"));
		Assert.False(Game.Shows("WinWindow"));
		Assert.Equal(1, UserData.UnlockedLevel);
	}

	[Fact]
	public void CountdownIsWonAtTheEndTriggerAndLostAtTimeOut()
	{
		using var game = new Game("UnlockedLevel=2").Race(2);
		game.Run("wait 1");
		// One second in, the label reads 29/30; the limit runs out at 30.6 seconds further below.
		Assert.Equal("29/30", UI.PlaceLabel.text);
		game.Run("enter TimeTrialEnd", "wait 0.1");
		Assert.True(Game.Shows("WinWindow"));
		Assert.True(Game.Shows("First"));
		Assert.Equal(3, UserData.UnlockedLevel);
		// The win disables the end trigger, and afterwards the car drives on along its spline at
		// full throttle.
		Assert.False(Game.Get<Collider>("TimeTrialEnd").enabled);
		game.Run("wait 1");
		Assert.Equal(1f, PlayerCar.Instance.TorqueInput);
		Assert.Equal(PlayerCar.Instance.TheSpline.Current, PlayerCar.Instance.CurrentPathObject);

		using var late = new Game("UnlockedLevel=2").Race(2);
		late.Run("wait 30.6");
		Assert.True(Game.Shows("GameOverWindow"));
		Assert.Equal(2, UserData.UnlockedLevel);
	}

	[Fact]
	public void DriftScoresSlidesAndWinsOrLosesAtTimeOut()
	{
		using var game = new Game().Race(3);
		Assert.True(Game.Shows("DriftLabel"));
		// Drift mode sets the slip factor to 1.5.
		Assert.Equal(1.5f, PlayerCar.Instance.SlipFactor);
		// A slip of 2 earns no drift points while -3 does, passing the 300 target within five
		// seconds; with slip 0 the win comes at time out, 20.1 seconds after the speed was set.
		game.Run("speed 20", "slip 2", "wait 1");
		Assert.Equal(0f, PlayerCar.Instance._drift);
		game.Run("slip -3", "wait 5");
		Assert.InRange(PlayerCar.Instance._drift, 300, 600);
		Assert.Equal(Mathf.RoundToInt(PlayerCar.Instance._drift) + " /300", UI.DriftLabel.text);
		game.Run("slip 0", "wait 14.1");
		Assert.True(Game.Shows("WinWindow"));
		Assert.Equal(4, UserData.UnlockedLevel);
		Assert.True(UserData.UnlockedCars[2]);   // a car for every two levels

		using var lost = new Game().Race(3);
		// One second of slip 3 stays short of 300, so the same 20.1 seconds end in game over.
		lost.Run("speed 20", "slip 3", "wait 1", "slip 0", "wait 19.1");
		Assert.True(Game.Shows("GameOverWindow"));
		Assert.Equal(3, UserData.UnlockedLevel);
	}

	[Fact]
	public void KnockdownCountsFastHitsReplacesTheCarsAndWinsOrTimesOut()
	{
		using var game = new Game("UnlockedLevel=4").Race(4);
		Assert.Equal(6, Object.FindObjectsOfType<AICar>().Length);
		Assert.Equal("0/3", UI.DriftLabel.text);
		var first = Object.FindObjectsOfType<AICar>()[0].gameObject;
		// A hit at speed 5 does not count; at 15 one does, and a second hit on the same car adds
		// nothing.
		game.Run("speed 5", "hit " + first.name);
		Assert.Equal(0, KnockdownManager.Instance.Count);

		game.Run("speed 15", "hit " + first.name, "hit " + first.name);
		Assert.Equal(1, KnockdownManager.Instance.Count);
		Assert.Contains(first, KnockdownManager.Instance.KnockedCars);
		// The knocked car is gone between 0.9 and 1.1 seconds after the hit and is replaced, so
		// there are still six.
		game.Run("wait 0.9");
		Assert.True(first);
		game.Run("wait 0.2");
		Assert.False(first);
		Assert.Equal(6, Object.FindObjectsOfType<AICar>().Length);
		Assert.Equal("1/3", UI.DriftLabel.text);

		// Two more hits 1.1 seconds apart reach 3 of 3 and win, unlocking level 5; without them,
		// the race times out after 60 seconds.
		game.Run("hit", "wait 1.1", "hit");
		Assert.True(Game.Shows("WinWindow"));
		Assert.Equal(5, UserData.UnlockedLevel);

		using var late = new Game("UnlockedLevel=4").Race(4);
		late.Run("wait 60.6");
		Assert.True(Game.Shows("GameOverWindow"));
	}

	[Fact]
	public void InRaceButtonsPauseSwitchCameraRateRestartAndGoBackToTheMenu()
	{
		using var game = new Game().Race(2);
		// Pause stops time, blurs the camera and opens its window, whose toggles mute the main
		// audio and the car and switch to steer controls.
		game.Run("click Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameTools.Paused);
		Assert.True(Camera.main.GetComponent<BlurEffect>().enabled);
		Assert.True(Game.Shows("PauseWindow"));
		game.Run("click Music", "click Sound", "click Control");
		Assert.Equal(0, UserData.Music);
		Assert.Equal(0f, Singleton<MainAudio>.Instance.audio.volume);
		Assert.Equal(0f, PlayerCar.Instance.audio.volume);
		Assert.Equal(ControlType.SteerControl, UserData.Control);
		Assert.Equal("ControlOff", UI.ControlButton.AButton.normalSprite2D.name);
		game.Run("click Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Camera.main.GetComponent<BlurEffect>().enabled);
		Assert.True(Game.Shows("SteerControl"));

		// Camera switches between parenting the main camera to the SecondCam object and the free
		// chase camera.
		game.Run("click Camera");
		Assert.Same(GameObject.FindGameObjectWithTag("SecondCam").transform, Camera.main.transform.parent);
		game.Run("click Camera");
		Assert.Null(Camera.main.transform.parent);
		Assert.True(SmoothFollow.Instance.enabled);

		// The win window offers Rate and Play_Again, which reloads the Countdown scene with racing
		// off; Restart in the pause menu does the same and unpauses, and Menu returns to the
		// Garage at normal speed.
		game.Run("enter TimeTrialEnd", "wait 0.1", "click Rate");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.rcracing", game.Log.ToString());
		game.Run("click Play_Again", "wait 3.1");
		Assert.Equal("Countdown", Application.loadedLevelName);
		Assert.False(Singleton<GameManager>.Instance.Race);

		game.Run("touch 640 600", "untouch", "wait 3.1", "click Pause", "click Restart", "wait 3.1");
		Assert.Equal("Countdown", Application.loadedLevelName);
		Assert.False(GameTools.Paused);
		game.Run("touch 640 600", "untouch", "wait 3.1", "click Pause", "click Menu", "wait 3.1");
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TutorialShowsOnceAndATapHidesItForGood()
	{
		using var game = new Game().Race(2);
		// Level 2 shows the tutorial on first play; tapping it saves the flag, so after a restart
		// it is gone.
		Assert.True(Game.Shows("Tutorial"));
		game.Run("click Tutorial");
		Assert.False(Game.Shows("Tutorial"));
		Assert.True(UserData.TutorialShown);
		game.Run("click Pause", "click Restart", "wait 3.1", "touch 640 600", "untouch", "wait 3.1");
		Assert.False(UI.Tutorial);
	}

	[Fact]
	public void FpsLabelChaseCameraAndForceZonesRun()
	{
		using var game = new Game().Race(1);
		// The number after the FPS label's five-character prefix lies between 45 and 50.
		Assert.InRange(int.Parse(Game.Get<UILabel>("FpsLabel").text.Substring(5)), 45, 50);
		var car = PlayerCar.Instance.transform;
		var cam = Camera.main.transform;
		// The chase camera trails the car by 1.81 along z and sits 1 above it.
		Assert.Equal(car.position.z - 1.81f, cam.position.z, 2);
		Assert.Equal(car.position.y + 1, cam.position.y, 2);

		var ai = ClassicRaceManager.Instance.Cars[0];
		ai.rigidbody.velocity = new Vector3(0, 0, 20);
		// A brake zone cuts 20 to 18.5 but leaves 10 alone, and a boost zone raises 10 to 10.5.
		game.Run("enter BrakeZone " + ai.name);
		Assert.Equal(18.5f, ai.rigidbody.velocity.z, 2);
		ai.rigidbody.velocity = new Vector3(0, 0, 10);
		game.Run("enter BrakeZone " + ai.name);
		Assert.Equal(10f, ai.rigidbody.velocity.z, 2);

		PlayerCar.Instance.rigidbody.velocity = new Vector3(0, 0, 10);
		game.Run("enter BoostZone");
		Assert.Equal(10.5f, PlayerCar.Instance.rigidbody.velocity.z, 2);
	}
}
