/*
 * Drives the example scene through text lines handed to ExampleScene.Play, where a leading number
 * is the count of frames to run (60 frames make one second in the rates these tests check), words
 * such as Horizontal=1 hold inputs, and a "shot" line adds a shot whose first number is its
 * damage. The tests read the results from the player, game and camera that ExampleScene exposes
 * through static fields, from live projectiles and parts, and from the "[sound]" lines that reach
 * the console. Because that scene state and the console writer are shared across the process, test
 * parallelization is turned off for the assembly, and each test starts with ExampleScene.Build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene and plays frames through the stand-in's engine.
/// </summary>
public class ShipTests {

	/// <summary>
	/// This is read on every use, so after a Build it returns the new scene's player rather than
	/// the one from an earlier scene.
	/// </summary>
	static PlayerController Ship { get { return ExampleScene.thePlayer; } }

	static void AssertNear(float fExpected, float fActual, float fTolerance = 0.01f)
	{
		// Both bounds are inclusive, so a result exactly the tolerance away still passes.
		Assert.InRange(fActual, fExpected - fTolerance, fExpected + fTolerance);
	}

	/// <summary>
	/// Plays the lines and returns what the speaker said meanwhile.
	/// </summary>
	static string Heard(params string[] lines)
	{
		// The console writer is process-wide, so the old one is kept and is put back in finally
		// even when Play throws; otherwise later output would keep going into this test's buffer.
		TextWriter console = Console.Out;
		StringWriter speaker = new StringWriter();
		Console.SetOut(speaker);
		try
		{
			foreach (string line in lines)
				ExampleScene.Play(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		return speaker.ToString();
	}

	static int TimesHeard(string heard, string clipName)
	{
		// The split pattern includes the newline, so only whole lines count: "[sound] beamCharge"
		// is not counted as "beam". The text splits into one more piece than there are matches, so
		// "[sound] beam\n[sound] beam\n" gives three pieces and a count of 2.
		return heard.Split("[sound] " + clipName + Environment.NewLine).Length - 1;
	}

	static TM_Projectile[] LiveShots()
	{
		return UnityEngine.Object.FindObjectsOfType<TM_Projectile>();
	}

	/// <summary>
	/// A new scene whose first game has finished its start assembly.
	/// </summary>
	static void StartAssembled()
	{
		ExampleScene.Build();
		// Assembly is still running after 30 frames and finished after 60, as the next test shows.
		ExampleScene.Play("60");
	}

	[Fact]
	public void NewGameAssemblesThreeOfEachShapeAndIgnoresTheSticksMeanwhile()
	{
		ExampleScene.Build();
		// The sticks are held throughout, yet position and hull angle stay at zero, so input is
		// not applied while the start assembly runs.
		ExampleScene.Play("30 Horizontal=1 Vertical=1");
		Assert.True(ExampleScene.theGame.bStartGameAssembly);
		AssertNear(0, Ship.transform.position.x);
		AssertNear(0, Ship.transform.position.y);
		AssertNear(0, Ship.transform.rotation.eulerAngles.z);

		ExampleScene.Play("30");
		Assert.False(ExampleScene.theGame.bStartGameAssembly);
		Assert.Equal(3, ExampleScene.CountParts("prefab_square"));
		Assert.Equal(3, ExampleScene.CountParts("prefab_circle"));
		Assert.Equal(3, ExampleScene.CountParts("prefab_triangle"));
	}

	[Fact]
	public void TankTurnsHullAndTurretTowardTheSticksAndMovesFasterWithCircles()
	{
		StartAssembled();
		// 150 + 30 * (3 * 0.3) degrees a second.
		ExampleScene.Play("20 RightStickY=-1");
		// After 20 frames the turret has turned 177 / 3 = 59 degrees toward the downward stick, so
		// it is rate-limited and has not yet reached the stick's direction.
		AssertNear(177f / 3, Ship.TankTurret.transform.rotation.eulerAngles.z);
		AssertNear(0, Ship.transform.rotation.eulerAngles.z);

		ExampleScene.Play("60 Horizontal=1");
		// Pointing right is 270 on z, since turning from up toward the right is a negative turn
		// wrapped into 0..360.
		AssertNear(270, Ship.transform.rotation.eulerAngles.z);
		AssertNear(0, Ship.transform.position.y);
		float fStartX = Ship.transform.position.x;
		// Inside the dead zone the stick reads zero; outside it, unit length.
		ExampleScene.Play("60 Horizontal=0.1");
		AssertNear(fStartX, Ship.transform.position.x);
		ExampleScene.Play("60 Horizontal=0.5");
		// The stick is already aligned, so none of this second is spent turning, and the full
		// distance comes from the speed.
		float fDistanceWithThreeCircles = Ship.transform.position.x - fStartX;
		// Aligned with the stick: 3 + 3 * (3 * 0.3) units a second.
		AssertNear(5.7f, fDistanceWithThreeCircles);

		// This brings the ship to 9 circles, giving 3 + 3 * (9 * 0.3) = 11.1 units over the next
		// second.
		Ship.AddShape(EShipForm.circle, 6);
		fStartX = Ship.transform.position.x;
		ExampleScene.Play("60 Horizontal=1");
		AssertNear(3 + 3 * 2.7f, Ship.transform.position.x - fStartX);
	}

	[Fact]
	public void JetPointsAlongTheStickKeepsUnderTopSpeedDriftsToRestAndKeepsItsAim()
	{
		StartAssembled();
		// A single frame with Transform held switches the ship to the jet, which is the triangle
		// form.
		ExampleScene.Play("1 Transform=1");
		ExampleScene.Play("60 Horizontal=-1");
		AssertNear(90, Ship.transform.rotation.eulerAngles.z);
		Assert.True(Ship.transform.position.x < -1);

		ExampleScene.Play("600 Horizontal=-1");
		float fLastX = Ship.transform.position.x;
		ExampleScene.Play("1 Horizontal=-1");
		// Once the ship has run at full stick for ten seconds, one frame's travel falls between 9
		// and JetMaxSpeed_UnitsPerSecond units a second; the 1e-4 allows for float rounding.
		Assert.InRange(fLastX - Ship.transform.position.x, 9.0f / 60, Ship.JetMaxSpeed_UnitsPerSecond / 60 + 1e-4f);

		ExampleScene.Play("300");
		fLastX = Ship.transform.position.x;
		ExampleScene.Play("60");
		// Five idle seconds bring the jet to rest, so it moves less than 1e-4 in the next second.
		AssertNear(fLastX, Ship.transform.position.x, 1e-4f);

		ExampleScene.Play("1 RightStickX=1");
		ExampleScene.Play("30");
		// The stick was held right for one frame only, yet 30 frames later the turret faces 270,
		// so the aim stays after release.
		AssertNear(270, Ship.TankTurret.transform.rotation.eulerAngles.z);
	}

	[Fact]
	public void FormSwitchEasesCameraAndHeightMovesPartsAndHonoursTheCooldown()
	{
		StartAssembled();
		ExampleScene.Play("1 Transform=1");
		Assert.Equal(EShipForm.triangle, Ship.currentForm);
		Assert.True(ExampleScene.theGame.bShipIsInSky);
		ExampleScene.Play("30");
		// 30 frames into the switch, the camera is partway between its tank size of 10 and its jet
		// size of 15, and the height is partway between 0 and 10.
		Assert.InRange(Camera.main.orthographicSize, 11, 14);
		Assert.InRange(Ship.vGamePosition.z, 2, 8);

		// The cooldown of ShapeShiftDelay (one second) is still running.
		ExampleScene.Play("20 Transform=1");
		// 50 frames have passed since the switch, which is less than the cooldown, so the second
		// Transform press is ignored.
		Assert.Equal(EShipForm.triangle, Ship.currentForm);
		ExampleScene.Play("20");
		// 70 frames after the switch, the easing has finished.
		AssertNear(15, Camera.main.orthographicSize);
		AssertNear(10, Ship.vGamePosition.z);
		AssertNear(10, Ship.shadow.fShadowCasterHeight);
		// At a height of 10, the shadow sits one unit to the right of the ship.
		AssertNear(Ship.transform.position.x + 1, Ship.shadow.transform.position.x);
		foreach (ShapeComponent part in Ship.GetComponentsInChildren<ShapeComponent>())
		{
			bool bOnTurret = part.transform.parent == Ship.TankTurret.transform;
			// In jet form, the squares and only the squares are children of the turret.
			Assert.Equal(part.name.StartsWith("prefab_square"), bOnTurret);
		}

		ExampleScene.Play("20 Mouse ScrollWheel=1");
		// 90 frames after the first switch the cooldown has run out, and the scroll wheel also
		// switches form.
		Assert.Equal(EShipForm.square, Ship.currentForm);
		Assert.False(ExampleScene.theGame.bShipIsInSky);
		ExampleScene.Play("60");
		AssertNear(10, Camera.main.orthographicSize);
		AssertNear(0, Ship.shadow.fShadowCasterHeight);
		foreach (ShapeComponent part in Ship.GetComponentsInChildren<ShapeComponent>())
		{
			bool bOnTurret = part.transform.parent == Ship.TankTurret.transform;
			// Back in the tank, the triangles are the parts that ride on the turret.
			Assert.Equal(part.name.StartsWith("prefab_triangle"), bOnTurret);
		}
	}

	/// <summary>
	/// Every part of the given shape stands at one of the layout's offsets with the given scale.
	/// </summary>
	static void AssertLayout(string prefabName, List<Vector3> myOffsets, params float[] myScales)
	{
		// Each part of the shape must match some offset within 0.01 and have one of the listed x
		// scales exactly. The check does not require every offset to be filled.
		foreach (ShapeComponent part in Ship.GetComponentsInChildren<ShapeComponent>())
		{
			if (!part.name.StartsWith(prefabName))
				continue;
			Vector3 vPosition = part.transform.localPosition;
			Assert.Contains(myOffsets, v => (v - vPosition).magnitude < 0.01f);
			Assert.Contains(part.transform.localScale.x, myScales);
		}
	}

	[Fact]
	public void PartsSettleAtTheTankAndJetLayouts()
	{
		StartAssembled();
		ExampleScene.Play("60");
		List<Vector3> mySquares = new List<Vector3>(), myCircles = new List<Vector3>(), myTriangles = new List<Vector3>();
		Ship.GetSquareOffsets(ref mySquares, ref myCircles, ref myTriangles);
		AssertLayout("prefab_square", mySquares, 1);
		AssertLayout("prefab_circle", myCircles, 0.75f);
		AssertLayout("prefab_triangle", myTriangles, 0.75f);
		// In the tank form the shadow is scaled to 1.6.
		AssertNear(1.6f, Ship.shadow.transform.localScale.x);

		ExampleScene.Play("1 Transform=1");
		ExampleScene.Play("60");
		// The lists are emptied so that only the jet layout's offsets are matched.
		mySquares.Clear();
		myCircles.Clear();
		myTriangles.Clear();
		Ship.GetTriangleOffsets(ref mySquares, ref myCircles, ref myTriangles);
		AssertLayout("prefab_square", mySquares, 0.75f);
		AssertLayout("prefab_circle", myCircles, 0.75f);
		// Jet triangles come in two sizes, scale 2 and scale 1.
		AssertLayout("prefab_triangle", myTriangles, 2, 1);
	}

	[Fact]
	public void HullTurnsAcrossTheZeroSeamTheShortWay()
	{
		StartAssembled();
		// 300 toward a stick at 80 degrees climbs past 360; 60 toward 280 falls below 0.
		Ship.transform.rotation = Quaternion.Euler(0, 0, 300);
		ExampleScene.Play("1 Horizontal=-0.9848 Vertical=0.1736");
		// A stick of (-0.9848, 0.1736) lies 80 degrees from up. From 300 the short way is +140, so
		// one frame at 117 degrees a second gives 300 + 1.95 = 301.95 rather than a move downward.
		AssertNear(300 + 117f / 60, Ship.transform.rotation.eulerAngles.z);

		Ship.transform.rotation = Quaternion.Euler(0, 0, 60);
		ExampleScene.Play("1 Horizontal=0.9848 Vertical=0.1736");
		// The stick at 280 is 140 degrees below 60 going the short way, so one frame gives 60 -
		// 1.95 = 58.05.
		AssertNear(60 - 117f / 60, Ship.transform.rotation.eulerAngles.z);
	}

	[Fact]
	public void GunsFireFromEveryTriangleAlongTheAimAndOnlyTheFirstIsHeard()
	{
		StartAssembled();
		// A burst still firing ignores the next pull.
		Assert.Equal(1, TimesHeard(Heard("2 RightTrigger=1"), "groundGun"));
		// Three live shots means one shot from each of the three triangles, all owned by the ship.
		Assert.Equal(3, LiveShots().Length);
		Assert.All(LiveShots(), shot => Assert.Equal(Ship.gameObject, shot.owner));
		List<float> myInaccuracies = new List<float>();
		foreach (ShapeComponent part in Ship.GetComponentsInChildren<ShapeComponent>())
		{
			if (part.groundWeapon != null)
				myInaccuracies.Add(part.groundWeapon.ShotInaccuracy);
		}
		myInaccuracies.Sort();
		// After sorting, two triangle guns have an inaccuracy of 0 and one has 10.
		Assert.Equal(new List<float> { 0, 0, 10 }, myInaccuracies);

		// In jet form the air weapons fire along the turret's aim, faster at speed.
		ExampleScene.Play("1 Transform=1");
		ExampleScene.Play("200 Horizontal=1");
		ExampleScene.Play("1 Horizontal=1 RightStickY=-1");
		// No shots are live after these 201 frames, so the earlier ground shots have expired and
		// the turret's aim change fired nothing.
		Assert.Empty(LiveShots());
		Assert.Equal(1, TimesHeard(Heard("1 Horizontal=1 RightTrigger=1"), "airGun"));
		Assert.Equal(3, LiveShots().Length);
		foreach (TM_Projectile shot in LiveShots())
		{
			// Every jet shot flies straight down, along the turret's aim from the previous frame.
			AssertNear(-1, shot.vVelocity.normalized.y);
			Assert.InRange(shot.vVelocity.magnitude, 25, 30);
		}
	}

	[Fact]
	public void SquaresBlockEnemyShotsOnlyInJetFormAndChargeUpToTheCap()
	{
		StartAssembled();
		Ship.MaxBeamCharge = 2;
		ExampleScene.Play("1 Transform=1");
		// In jet form the shot is absorbed: the charge rises to 1 of 2, no damage sound plays, and
		// the shot is gone.
		string heard = Heard("60", "shot 1 0 10", "60");
		Assert.Equal(1, TimesHeard(heard, "gainLaserCharge"));
		Assert.Equal(0, TimesHeard(heard, "jetTakeDamage"));
		Assert.Empty(LiveShots());
		// The second absorbed shot brings the charge to the cap of 2.
		Assert.Equal(1, TimesHeard(Heard("shot 1 0 10", "60"), "chargeAtMax"));
		// At the cap, a shot is still absorbed, but it makes no sound at all.
		Assert.Equal("", Heard("shot 1 0 10", "60"));
		Assert.Empty(LiveShots());

		ExampleScene.Play("1 Transform=1");
		// Back in tank form, the same shot does damage.
		Assert.Equal(1, TimesHeard(Heard("60", "shot 1 0 10", "60"), "jetTakeDamage"));

		StartAssembled();
		Ship.BeamChargePerShotCollected = 2;
		Ship.MaxBeamCharge = 3;
		ExampleScene.Play("1 Transform=1");
		// With 2 charge per shot and a cap of 3, the first shot raises the charge from 0 to 2,
		// which is below the cap.
		Assert.Equal(1, TimesHeard(Heard("60", "shot 1 0 10", "60"), "gainLaserCharge"));
		// The second shot would make 4, which is held at 3, so the cap sound plays.
		Assert.Equal(1, TimesHeard(Heard("shot 1 0 10", "60"), "chargeAtMax"));
	}

	[Fact]
	public void FullChargeInJetFormThrowsDebrisAndShakesTheSquares()
	{
		StartAssembled();
		Ship.MaxBeamCharge = 1;
		ExampleScene.Play("1 Transform=1");
		ExampleScene.Play("60");
		ExampleScene.Play("shot 1 0 10");
		// With MaxBeamCharge at 1, the single absorbed shot fills the charge.
		ExampleScene.Play("60");
		DebrisComponent[] myDebris = UnityEngine.Object.FindObjectsOfType<DebrisComponent>();
		Assert.NotEmpty(myDebris);
		Vector3 vBefore = myDebris[0].transform.position;
		ExampleScene.Play("1");
		// Debris moves 6 units a second, which is 0.1 per frame.
		AssertNear(6f / 60, (myDebris[0].transform.position - vBefore).magnitude, 1e-3f);

		List<Vector3> mySquares = new List<Vector3>(), myCircles = new List<Vector3>(), myTriangles = new List<Vector3>();
		Ship.GetTriangleOffsets(ref mySquares, ref myCircles, ref myTriangles);
		// At least one square is off every jet offset, which shows the squares shaking while the
		// charge is full.
		Assert.Contains(Ship.GetComponentsInChildren<ShapeComponent>(), part =>
			part.name.StartsWith("prefab_square") && !mySquares.Exists(v => (v - part.transform.localPosition).magnitude < 0.01f));
	}

	[Fact]
	public void BeamNeedsAFullChargeFiresAsWideAsTheSquaresAndPushesTheJetBack()
	{
		StartAssembled();
		Ship.MaxBeamCharge = 1;
		ExampleScene.Play("1 Transform=1");
		// With no charge, holding the left trigger for a whole second fires no beam.
		Assert.Equal(0, TimesHeard(Heard("60 LeftTrigger=1"), "beam"));
		ExampleScene.Play("shot 1 0 10");
		ExampleScene.Play("60");

		Assert.Equal(1, TimesHeard(Heard("1 LeftTrigger=1"), "beam"));
		TM_Projectile beam = Array.Find(LiveShots(), shot => shot.owner == Ship.gameObject);
		// The beam's x scale of 3 matches the three squares.
		AssertNear(3, beam.transform.localScale.x);
		ExampleScene.Play("70");
		// The ship is pushed to below -1 on y, away from where it started.
		Assert.True(Ship.transform.position.y < -1);
		// Firing used up the charge, so a second press does nothing.
		Assert.Equal(0, TimesHeard(Heard("1 LeftTrigger=1"), "beam"));
		// With the charge spent the shaking stops and the squares settle again.
		List<Vector3> mySquares = new List<Vector3>(), myCircles = new List<Vector3>(), myTriangles = new List<Vector3>();
		Ship.GetTriangleOffsets(ref mySquares, ref myCircles, ref myTriangles);
		AssertLayout("prefab_square", mySquares, 0.75f);
	}

	[Fact]
	public void HitExpandsTheRingThatClearsEnemyShotsAndEndsTheGame()
	{
		StartAssembled();
		// Without the ring the second shot would still be flying after 40 frames.
		string heard = Heard("shot 1 0 -5", "shot 1 0 -9", "40");
		// The first shot's hit is heard once, and the ring it starts removes the second shot.
		Assert.Equal(1, TimesHeard(heard, "jetTakeDamage"));
		Assert.Empty(LiveShots());
		ExampleScene.Play("30 Horizontal=1");
		// The game has ended, so the stick no longer moves the ship.
		AssertNear(0, Ship.transform.position.x);
	}

	[Fact]
	public void ZeroDamageShotsAndTheShipsOwnShotsDoNotHurt()
	{
		StartAssembled();
		string heard = Heard("shot 0 0 -5", "40", "1 RightTrigger=1", "30");
		// Neither the zero-damage shot nor the ship's own burst causes a damage sound.
		Assert.Equal(0, TimesHeard(heard, "jetTakeDamage"));
		// 31 frames after the trigger pull there are nine live shots, three times the count seen
		// two frames after a pull in the gun test.
		Assert.Equal(3 * 3, LiveShots().Length);
		ExampleScene.Play("30 Horizontal=1");
		// The ship still moves, so the game did not end.
		Assert.True(Ship.transform.position.x > 1);
	}

	[Fact]
	public void GameOverDisablesTheShipOnceAndANewGameFollows()
	{
		StartAssembled();
		ExampleScene.Play("30 Horizontal=1");
		// One frame with C held starts a game over, as the stopped ship below shows.
		ExampleScene.Play("1 C");
		float fStoppedX = Ship.transform.position.x;
		// A hit during the game over is heard but ends nothing more.
		string heard = Heard("shot 1 0 -12", "80 Horizontal=1 RightTrigger=1 Transform=1");
		// The damage sound is the only line heard: there is no gun sound despite the held trigger.
		Assert.Equal("[sound] jetTakeDamage", heard.Trim());
		Assert.Equal(fStoppedX, Ship.transform.position.x);
		// The Transform press is ignored too, so the ship stays in tank form.
		Assert.Equal(EShipForm.square, Ship.currentForm);

		ExampleScene.Play("50");
		// 130 frames after the game over, a new game's assembly is running and the ship has been
		// reset.
		Assert.True(ExampleScene.theGame.bStartGameAssembly);
		AssertNear(0, Ship.transform.position.x);
		AssertNear(-2, Ship.transform.position.z);
		ExampleScene.Play("50");
		Assert.False(ExampleScene.theGame.bStartGameAssembly);
		// After another 50 frames the assembly has finished with three of each shape.
		Assert.Equal(3, ExampleScene.CountParts("prefab_square"));
		// A second new game, from the hit, would start in this time and stop the ship again.
		ExampleScene.Play("60 Horizontal=1");
		// Moving past 3 shows that no second game over stopped the ship.
		Assert.True(Ship.transform.position.x > 3);
	}

	[Fact]
	public void KeypadAddsAndRemovesPartsBetweenOneAndNine()
	{
		StartAssembled();
		for (int i = 0; i < 7; ++i)
			ExampleScene.Play("1 Keypad8 Keypad9");
		// Seven frames of pressing would take 3 parts to 10, so the count held at 9 shows the cap.
		Assert.Equal(9, ExampleScene.CountParts("prefab_triangle"));
		Assert.Equal(9, ExampleScene.CountParts("prefab_circle"));
		Ship.AddShape(EShipForm.square, 20);
		// AddShape is held to the same cap of 9.
		Assert.Equal(9, ExampleScene.CountParts("prefab_square"));

		for (int i = 0; i < 9; ++i)
			ExampleScene.Play("1 KeypadMinus Keypad5 Keypad6");
		// Nine frames of removal stop at one part per shape, never zero.
		Assert.Equal(1, ExampleScene.CountParts("prefab_square"));
		Assert.Equal(1, ExampleScene.CountParts("prefab_triangle"));
		Assert.Equal(1, ExampleScene.CountParts("prefab_circle"));

		ShapeComponent[] myLaunched = Array.FindAll(UnityEngine.Object.FindObjectsOfType<ShapeComponent>(), part => part.transform.parent == null);
		// Each shape lost 8 parts going from 9 to 1, and every removed part is launched
		// unparented, which makes 24 in all.
		Assert.Equal(3 * 8, myLaunched.Length);
		Vector3 vBefore = myLaunched[0].transform.position;
		ExampleScene.Play("1");
		// A launched part moves 6 units a second, which is 0.1 per frame.
		AssertNear(6f / 60, (myLaunched[0].transform.position - vBefore).magnitude, 1e-3f);
		ExampleScene.Play("150");
		// 150 frames later the launched parts are gone, leaving only the three still attached.
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ShapeComponent>().Length);
	}
}
