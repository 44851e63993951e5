/*
 * Builds each example game through Program's scene builders, steps the shared Scene frame by frame
 * with Frames.Run, and checks what the game components did. The games covered are capture-the-flag
 * scoring, the turret's missile, the ship's laser and speed cap, rocks destroyed by lasers and
 * missiles, explosions, the following camera, the mouse cursor, flame and projector animation, and
 * formation followers. Program.Hold sets the input that later frames read. Objects are found by
 * name, and a spawned copy is named after its prefab plus "(Clone)".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Frames;
using Object = UnityEngine.Object;

// Each game's scene as the example builds it, run through the stand-in's frames.
public class GameTests
{
	/// <summary>
	/// Scene is shared by every test, so clearing it here keeps one test's objects out of the next.
	/// </summary>
	public GameTests() { Scene.Clear(); }

	/// <summary>
	/// First throws when no object has the name, so a missing object fails the test at the lookup
	/// itself.
	/// </summary>
	static GameObject Named(string name) { return Scene.Objects.First(o => o.name == name); }
	static int Count(string name) { return Scene.Objects.Count(o => o.name == name); }

	/// <summary>
	/// Copies the prefab at `at` with no rotation and returns the copy's T component; the cast
	/// fails if Instantiate returns anything but a GameObject.
	/// </summary>
	static T Spawn<T>(GameObject prefab, Vector3 at) where T : Component
	{
		return ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<T>();
	}

	// The ship, kept still, with the turret's line of sight cut short.
	static PlayerShoot QuietShooter()
	{
		PlayerShoot ship = Program.Shooter();
		// A zero speed cap keeps the ship where the scene put it, so later positions depend only
		// on what the test sets.
		ship.GetComponent<AISteering_Vehicle>().max_velocity = 0f;
		// With zero range no missile comes from the turret, so any missile in the test is one the
		// test spawned.
		Named("turret").GetComponent<TurrentManager>().range = 0f;
		return ship;
	}

	[Fact]
	public void CtfCaptureStealAndScore()
	{
		CTFManager ctf = Program.Ctf();
		// One frame lets the game set up its teams before the test picks a red and a blue member.
		Run(1);
		GameObject red = ctf.redTeam[0], blue = ctf.blueTeam[0];
		// Putting the red member on the flag makes it the holder: it seeks RedHome, its teammate
		// follows it, and the flag stays within 0.2 of it.
		red.transform.position = ctf.Flag.transform.position;
		Run(2);
		Assert.Same(red, ctf.currentHolder);
		Assert.Same(ctf.RedHome.transform, red.GetComponent<AISteering_Seek>().target);
		Assert.Same(red, ctf.redTeam[1].GetComponent<AISteering_FollowLeader>().leader);
		Near(red.transform.position, ctf.Flag.transform.position, 0.2f);
		// Touching the holder steals the flag: red goes back to seeking the flag and blue heads
		// for BlueHome.
		blue.transform.position = red.transform.position;
		Run(1);
		Assert.Same(blue, ctf.currentHolder);
		Assert.Same(ctf.Flag.transform, red.GetComponent<AISteering_Seek>().target);
		Assert.Same(ctf.BlueHome.transform, blue.GetComponent<AISteering_Seek>().target);
		// Bringing the flag home scores one for blue and updates the counter text. It also clears
		// the holder and the teammate's leader, and the scorer seeks the flag again.
		blue.transform.position = ctf.BlueHome.transform.position;
		Run(1);
		Assert.Equal(1, ctf.blueTeamScore);
		Assert.Equal("1", ctf.blueTeamCounter.text);
		Assert.Null(ctf.currentHolder);
		Assert.Same(ctf.Flag.transform, blue.GetComponent<AISteering_Seek>().target);
		Assert.Null(ctf.blueTeam[1].GetComponent<AISteering_FollowLeader>().leader);
	}

	[Fact]
	public void TurretFiresAPursuingMissileOnlyWithTheShipInSightAndRangeThenWaits()
	{
		PlayerShoot ship = Program.Shooter();
		ship.GetComponent<AISteering_Vehicle>().max_velocity = 0f;
		// No missile may appear while the ship sits at (0,3), nor after it returns to the origin
		// with the rock moved to (0,-4).
		ship.transform.position = new Vector3(0f, 3f, 0f);
		Run(5);
		ship.transform.position = Vector3.zero;
		GameObject rock = Named("Rock");
		Vector3 rockPlace = rock.transform.position;
		rock.transform.position = new Vector3(0f, -4f, 0f);
		Run(5);
		Assert.Equal(0, Count("Missile(Clone)"));
		// With the rock back in place, a missile appears within one frame, pursuing the ship's
		// transform.
		rock.transform.position = rockPlace;
		Run(1);
		Assert.Same(ship.transform, Named("Missile(Clone)").GetComponent<AISteering_Pursuit>().target);
		// Sixty more frames still show a single missile, and it stays above y = -6.
		Run(60);
		Assert.Equal(1, Count("Missile(Clone)"));
		Assert.True(Named("Missile(Clone)").transform.position.y > -6f);
	}

	[Fact]
	public void ShipFiresOnFire1AndSpaceRaisesItsSpeedCap()
	{
		PlayerShoot ship = QuietShooter();
		AISteering_Vehicle vehicle = ship.GetComponent<AISteering_Vehicle>();
		Run(1);
		// Holding fire1 over two frames yields one laser, moving up at 15 and placed 1.5 above the
		// still ship.
		Program.Hold("fire1");
		Run(2);
		Assert.Equal(1, Count("Laser(Clone)"));
		Rigidbody2D laser = Named("Laser(Clone)").GetComponent<Rigidbody2D>();
		Near(new Vector3(0f, 15f, 0f), laser.velocity);
		Near(new Vector3(0f, 1.5f, 0f), laser.transform.position);
		// Space raises max_velocity to maxSpeed within four frames; three frames after release it
		// reads maxSpeed - 1, to three decimals.
		Program.Hold("space");
		Run(4);
		Assert.Equal(ship.maxSpeed, vehicle.max_velocity);
		Program.Hold("");
		Run(3);
		Assert.Equal(ship.maxSpeed - 1f, vehicle.max_velocity, 3);
	}

	[Fact]
	public void InputSkipsAndReportsWhatItDoesNotKnow()
	{
		StringWriter errors = CaptureErrors();
		// Hold reads "mouse" with two numbers as a position. Here "jump" is reported, the second
		// "mouse" is reported because "x" is no number, and then "x" itself is reported, one line
		// each.
		Program.Hold("space jump mouse 100 200 mouse x");
		Assert.True(Input.GetKey(KeyCode.Space));
		Near(new Vector3(100f, 200f, 0f), Input.mousePosition);
		// Carriage returns are dropped so the comparison holds where Console writes "\r\n".
		Assert.Equal("skipped: jump\nskipped: mouse\nskipped: x\n", errors.ToString().Replace("\r", ""));
	}

	[Fact]
	public void LasersEmptyARocksHealthAndLeaveAnExplosion()
	{
		QuietShooter();
		GameObject rock = Named("Rock");
		rock.transform.position = new Vector3(0f, 4f, 0f);
		// Each shot is a one-frame press then nine idle frames; three shots at the rock, placed 4
		// above the ship, remove it.
		for (int shot = 0; shot < 3; shot++)
		{
			Program.Hold("fire1");
			Run(1);
			Program.Hold("");
			Run(9);
		}
		Assert.DoesNotContain(rock, Scene.Objects);
		Assert.Equal(0, Count("Laser(Clone)"));
		// The explosion is left where the rock stood.
		Near(new Vector3(0f, 4f, 0f), Named("Explosion(Clone)").transform.position);
	}

	[Fact]
	public void MissileDestroysWhatItHitsButTheTurretAndDeactivatesTheShip()
	{
		PlayerShoot ship = QuietShooter();
		GameObject turret = Named("turret");
		GameObject missile = turret.GetComponent<TurrentManager>().missile;
		GameObject rock = Named("Rock");
		// One missile is spawned on each of the rock, the ship and the turret. Two frames later
		// the rock is gone with 6 to 8 debris, the ship is kept but inactive, and the turret and
		// the missile on it remain. The two other hits leave two explosions.
		Spawn<Transform>(missile, rock.transform.position);
		Spawn<Transform>(missile, ship.transform.position);
		Spawn<Transform>(missile, turret.transform.position);
		Run(2);
		Assert.DoesNotContain(rock, Scene.Objects);
		Assert.InRange(Count("Debris(Clone)"), 6, 8);
		Assert.Contains(ship.gameObject, Scene.Objects);
		Assert.False(ship.gameObject.activeSelf);
		Assert.Contains(turret, Scene.Objects);
		Assert.Equal(1, Count("Missile(Clone)"));
		Assert.Equal(2, Count("Explosion(Clone)"));
	}

	[Fact]
	public void ExplosionGrowsFadesAndGoes()
	{
		QuietShooter();
		// An explosion prefab spawned at (1,1,1) reaches scale about 1.5 and alpha about 0.5 after
		// 15 frames, and 16 more frames remove it.
		SpriteRenderer explosion = Spawn<SpriteRenderer>(Named("Rock").GetComponent<DamagableByLasers>().explosion, Vector3.one);
		Run(15);
		Assert.InRange(explosion.transform.localScale.x, 1.45f, 1.55f);
		Assert.InRange(explosion.color.a, 0.45f, 0.55f);
		Run(16);
		Assert.DoesNotContain(explosion.gameObject, Scene.Objects);
	}

	[Fact]
	public void CameraFollowsTheShipAtItsOffset()
	{
		PlayerShoot ship = QuietShooter();
		ship.transform.position = new Vector3(3f, 2f, 0f);
		Run(1);
		// One frame after the ship moves, the camera sits at its x and y with z at -10.
		Near(new Vector3(3f, 2f, -10f), Named("Camera").transform.position);
	}

	[Fact]
	public void MouseInputMovesItsObjectToTheMousesPointInTheWorld()
	{
		QuietShooter();
		// The stub camera has 800 by 600 pixels and orthographicSize 5, so one pixel is 10/600 =
		// 1/60 unit. With the camera over the origin, (700,300) maps to x = (700-400)/60 = 5 and y
		// = 0. The cursor reaches x = 1/3 in one frame and x = 5 after thirty more.
		Program.Hold("mouse 700 300");
		Run(1);
		Transform cursor = Named("Cursor").transform;
		Near(new Vector3(1f / 3f, 0f, 0f), cursor.position);
		Run(30);
		Near(new Vector3(5f, 0f, 0f), cursor.position);
	}

	[Fact]
	public void FlameSwingsItsHeight()
	{
		QuietShooter();
		Transform missile = Spawn<Transform>(Named("turret").GetComponent<TurrentManager>().missile, new Vector3(-3f, 0f, 0f));
		Transform flame = missile.GetComponentsInChildren<FlameAnimate>().Single().transform;
		List<float> heights = new List<float>();
		// Over 30 frames the flame keeps width 2, its height stays in [1, 1.5], and the height
		// spans more than 0.3.
		for (int i = 0; i < 30; i++)
		{
			Run(1);
			heights.Add(flame.localScale.y);
			Assert.Equal(2f, flame.localScale.x);
		}
		Assert.True(heights.Min() >= 1f && heights.Max() <= 1.5f);
		Assert.True(heights.Max() - heights.Min() > 0.3f);
	}

	[Fact]
	public void ProjectorShowsItsFramesInTurnAndLoops()
	{
		QuietShooter();
		AnimatedProjector projector = Named("Projector").GetComponent<AnimatedProjector>();
		List<Texture2D> shown = new List<Texture2D>();
		for (int i = 0; i < 40; i++)
		{
			Run(1);
			Texture2D texture = projector.GetComponent<Projector>().material.GetTexture("_ShadowTex");
			// Only changes of texture are recorded, so the first five must be frames 0, 1, 2, 0,
			// 1: three frames shown in turn, then looping.
			if (shown.Count == 0 || shown.Last() != texture)
				shown.Add(texture);
		}
		Texture2D[] frames = projector.frames;
		Assert.Equal(new[] { frames[0], frames[1], frames[2], frames[0], frames[1] }, shown.Take(5));
	}

	[Fact]
	public void EachSpacePressMakesAFollowerThatJoins()
	{
		FormationExampleManager manager = Program.Formation();
		Run(1);
		// Space is held for two frames, released, then pressed for one frame, and two followers
		// result.
		Program.Hold("space");
		Run(2);
		Program.Hold("");
		Run(1);
		Program.Hold("space");
		Run(1);
		Program.Hold("");
		Assert.Equal(2, Count("Follower(Clone)"));
		Assert.Equal(2, manager.formation.formationFollowers.Count);
		// After 90 frames each follower is within 0.3 of its formation point.
		Run(90);
		for (int i = 0; i < 2; i++)
			Near(manager.formation.GetFormationPoint(i), manager.formation.formationFollowers[i].transform.position, 0.3f);
	}
}
