/*
 * Reads a scene name and an optional frame count, builds that scene in code, then advances it by
 * one fixed step for each line of standard input. Each scene builder returns the object that its
 * matching Report overload watches, so the report is chosen by the builder's return type. The
 * closure it returns keeps its own state from frame to frame. Input and Scene are static and
 * shared: Hold sets the keys and mouse, Scene.Frame runs the scripts with them, and the report
 * then reads the outcome. Objects passed to Scene.MakePrefab leave the running scene and take part
 * only as Instantiate copies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: builds a game's scene in code from the scripts, wired as their fields
/// imply, and runs its frames through the engine stand-in. Each line of standard input is one
/// frame and names what is held in it: "space", "fire1", "mouse X Y" (screen pixels).
/// </summary>
public static class Program
{
	/// <summary>
	/// Each frame is a fixed step, so the default 600 frames are 20 seconds of scene time.
	/// </summary>
	public const float DeltaTime = 1f / 30f;

	public static int Main(string[] args)
	{
		int frames = 600;
		// Usage fails with no arguments, or with a second argument that is not an integer.
		// Arguments past the second are ignored. A zero or negative count parses and then runs no
		// frames.
		if (args.Length == 0 || args.Length > 1 && !int.TryParse(args[1], out frames))
		{
			Console.Error.WriteLine("usage: example ctf|shooter|formation [frames]");
			return 2;
		}
		// The report is picked by overload on the builder's return type, and it keeps its own
		// state between frames.
		Action<int> report;
		if (args[0] == "ctf")
			report = Report(Ctf());
		else if (args[0] == "shooter")
			report = Report(Shooter());
		else if (args[0] == "formation")
			report = Report(Formation());
		else
		{
			Console.Error.WriteLine("unknown scene: " + args[0]);
			return 2;
		}
		for (int frame = 1; frame <= frames; frame++)
		{
			// Hold runs before Frame so that this line's input is seen during this frame. At the
			// end of input, ReadLine gives null, which holds nothing, so the remaining frames run
			// with keys released.
			Hold(Console.In.ReadLine());
			Scene.Frame(DeltaTime);
			report(frame);
		}
		return 0;
	}

	/// <summary>
	/// Holds what one line of input names for the next frame; anything else is reported and
	/// skipped. No line (input has ended) holds nothing.
	/// </summary>
	public static void Hold(string line)
	{
		// Space and fire are reset on every line, so a key not named on a line counts as released.
		// The mouse keeps its last position, because it changes only when named.
		bool space = false, fire = false;
		// Only spaces separate words, and runs of spaces are collapsed.
		string[] words = (line ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < words.Length; i++)
		{
			float x, y;
			if (words[i] == "space")
				space = true;
			else if (words[i] == "fire1")
				fire = true;
			else if (words[i] == "mouse" && i + 2 < words.Length
				&& float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(words[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				Input.mousePosition = new Vector3(x, y, 0f);
				i += 2;
			}
			else
				Console.Error.WriteLine("skipped: " + words[i]);
		}
		// A key's "down" is true only on the first frame it is held, so two presses need a line
		// without that key between them.
		Input.SetKey(KeyCode.Space, space);
		Input.SetButton("Fire1", fire);
	}

	/// <summary>
	/// A 2D vehicle facing up whose forces are each capped at a quarter of its top speed.
	/// </summary>
	public static AISteering_Vehicle Vehicle(GameObject obj, float maxVelocity)
	{
		AISteering_Vehicle vehicle = obj.AddComponent<AISteering_Vehicle>();
		vehicle.vehicleForward = Vector3.up;
		vehicle.vehicleRight = new Vector3(1f, 0f, 0f);
		vehicle.max_velocity = maxVelocity;
		// All four limits share one value: the players' speed of 4 gives 1, and the ship's 10
		// gives 2.5.
		vehicle.max_force = vehicle.max_Thrust = vehicle.max_TurningForce = vehicle.max_BrakingForce = maxVelocity / 4f;
		return vehicle;
	}

	static GameObject Make(string name, Vector3 position, float radius = 0f)
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = position;
		// With no positive radius, the object gets no collider and so never triggers overlaps.
		if (radius > 0f)
			obj.AddComponent<CircleCollider2D>().radius = radius;
		return obj;
	}

	public static CTFManager Ctf()
	{
		CTFManager manager = Make("CTFManager", Vector3.zero).AddComponent<CTFManager>();
		manager.Flag = Make("Flag", Vector3.zero, 0.5f);
		manager.Flag.AddComponent<Flag>().manager = manager;
		manager.RedHome = Home(manager, Teams.Red, new Vector3(-12f, 0f, 0f));
		manager.BlueHome = Home(manager, Teams.Blue, new Vector3(12f, 0f, 0f));
		manager.redTeamCounter = Make("RedScore", Vector3.zero).AddComponent<Text>();
		manager.blueTeamCounter = Make("BlueScore", Vector3.zero).AddComponent<Text>();
		manager.redTeam = new List<GameObject>();
		manager.blueTeam = new List<GameObject>();
		// Red starts at x = -9 with y = -3, 0, 3, and blue at x = 9 with y = -2, 1, 4.
		for (int i = 0; i < 3; i++)
		{
			manager.redTeam.Add(Player(manager, "Red", new Vector3(-9f, 3f * i - 3f, 0f)));
			manager.blueTeam.Add(Player(manager, "Blue", new Vector3(9f, 3f * i - 2f, 0f)));
		}
		return manager;
	}

	static GameObject Home(CTFManager manager, Teams team, Vector3 position)
	{
		// The name comes from the enum, giving "RedHome" or "BlueHome".
		GameObject home = Make(team + "Home", position, 1f);
		Home h = home.AddComponent<Home>();
		h.manager = manager;
		h.thisTeam = team;
		return home;
	}

	static GameObject Player(CTFManager manager, string team, Vector3 position)
	{
		// The player object is named only "Red" or "Blue", with a collider radius of 0.5.
		GameObject player = Make(team, position, 0.5f);
		player.tag = "Player";
		Vehicle(player, 4f);
		player.AddComponent<AISteering_Seek>().target = manager.Flag.transform;
		player.AddComponent<AISteering_FollowLeader>();
		return player;
	}

	/// <summary>
	/// The ship, its camera and cursor, the turret, rocks and a projector; returns the ship.
	/// </summary>
	public static PlayerShoot Shooter()
	{
		// The prefabs are wired before MakePrefab so that Instantiate copies their fields. A
		// reference to another prefab, such as the missile's explosion, is not part of the copy
		// and still points at that prefab.
		GameObject explosion = Make("Explosion", Vector3.zero);
		explosion.AddComponent<SpriteRenderer>();
		explosion.AddComponent<Explosion>().timeToDestroy = 1f;
		GameObject laser = Make("Laser", Vector3.zero, 0.1f);
		laser.AddComponent<Rigidbody2D>();
		laser.AddComponent<Laser>();
		GameObject debris = Make("Debris", Vector3.zero);
		debris.AddComponent<Rigidbody2D>().mass = 50f;
		GameObject missile = Make("Missile", Vector3.zero, 0.3f);
		Vehicle(missile, 3f);
		missile.AddComponent<AISteering_Pursuit>().predictionFrames = 0.1f;
		missile.AddComponent<DestroyOnCollision>().explosion = explosion;
		GameObject flame = Make("Flame", new Vector3(0f, -0.4f, 0f));
		// Parenting keeps the world position, and the missile is at the origin, so the flame's
		// local offset is (0, -0.4). MakePrefab removes children too, so the flame leaves the
		// scene with the missile.
		flame.transform.parent = missile.transform;
		FlameAnimate flameAnimate = flame.AddComponent<FlameAnimate>();
		flameAnimate.delta_scale = 0.5f;
		flameAnimate.time = 4f;
		foreach (GameObject prefab in new[] { explosion, laser, debris, missile })
			Scene.MakePrefab(prefab);

		// Gives the mouse a position before any input line names one, since Hold changes it only
		// when named.
		Input.mousePosition = new Vector3(400f, 300f, 0f);
		GameObject cursor = Make("Cursor", Vector3.zero);
		cursor.AddComponent<MouseInput>();
		GameObject ship = Make("Ship", Vector3.zero, 0.5f);
		ship.tag = "Player";
		Vehicle(ship, 10f);
		AISteering_Seek seek = ship.AddComponent<AISteering_Seek>();
		seek.target = cursor.transform;
		seek.arrivalBehaviour = true;
		seek.arrivalDistance = 2f;
		PlayerShoot shoot = ship.AddComponent<PlayerShoot>();
		shoot.laser = laser;
		shoot.LaserSpeed = 15f;
		GameObject camera = Make("Camera", Vector3.zero);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		CameraFollow follow = camera.AddComponent<CameraFollow>();
		follow.objectToFollow = ship.transform;
		follow.offset = new Vector3(0f, 0f, -10f);
		TurrentManager turret = Make("turret", new Vector3(0f, -8f, 0f), 0.5f).AddComponent<TurrentManager>();
		turret.player = ship;
		turret.missile = missile;
		// Three rocks of radius 1 and health 30, each sharing the explosion and debris prefabs.
		foreach (Vector3 at in new[] { new Vector3(-6f, 4f, 0f), new Vector3(5f, 5f, 0f), new Vector3(7f, -4f, 0f) })
		{
			GameObject rock = Make("Rock", at, 1f);
			DamagableByLasers damagable = rock.AddComponent<DamagableByLasers>();
			damagable.explosion = explosion;
			damagable.health = 30f;
			rock.AddComponent<OnRockDestroy>().debris = debris;
		}
		GameObject projector = Make("Projector", Vector3.zero);
		projector.AddComponent<Projector>().material = new Material();
		AnimatedProjector animated = projector.AddComponent<AnimatedProjector>();
		animated.frames = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
		animated.fps = 10f;
		return shoot;
	}

	/// <summary>
	/// A leader with a dynamic formation and the manager that makes followers for it.
	/// </summary>
	public static FormationExampleManager Formation()
	{
		GameObject leader = Make("Leader", Vector3.zero);
		Vehicle(leader, 2f);
		leader.AddComponent<AISteering_DynamicFormation>().distanceBetweenAgents = 1.5f;
		GameObject follower = Make("Follower", Vector3.zero);
		Vehicle(follower, 3f);
		follower.AddComponent<AISteering_FollowDynamicFormation>();
		// Only the copies made from this prefab follow in play; the original is out of the scene.
		Scene.MakePrefab(follower);
		FormationExampleManager manager = Make("FormationExampleManager", Vector3.zero).AddComponent<FormationExampleManager>();
		manager.followers = follower;
		manager.formationObject = leader;
		return manager;
	}

	static Action<int> Report(CTFManager manager)
	{
		// No score text is empty, so the first frame always prints the score, and later frames
		// print only on a change.
		string score = "";
		return frame =>
		{
			string now = "Red " + manager.redTeamScore + " - Blue " + manager.blueTeamScore;
			if (now != score)
				Console.WriteLine("frame " + frame + ": " + now);
			score = now;
		};
	}

	// What is in play, by name and place, as it comes and goes.
	static Action<int> Report(PlayerShoot ship)
	{
		// The seen set starts empty, so every active top-level object is listed with "+" on frame
		// 1. Children such as the flame are never listed.
		HashSet<GameObject> seen = new HashSet<GameObject>();
		return frame =>
		{
			List<GameObject> now = Scene.Objects.Where(o => o.activeInHierarchy && o.transform.parent == null).ToList();
			foreach (GameObject o in now.Where(o => !seen.Contains(o)))
				Console.WriteLine("frame " + frame + ": + " + o.name + " " + o.transform.position);
			// The report runs after Frame has removed destroyed objects, so an object is listed
			// with "-" on the frame it was destroyed, at its last position.
			foreach (GameObject o in seen.Where(o => !now.Contains(o)))
				Console.WriteLine("frame " + frame + ": - " + o.name + " " + o.transform.position);
			seen = new HashSet<GameObject>(now);
		};
	}

	static Action<int> Report(FormationExampleManager manager)
	{
		int followers = 0;
		return frame =>
		{
			List<AISteering_FollowDynamicFormation> now = manager.formation.formationFollowers;
			// Prints when the follower count changes, and also every 30th frame, which is once per
			// scene second.
			if (now.Count != followers || frame % 30 == 0)
				Console.WriteLine("frame " + frame + ": followers at " + string.Join(" ", now.Select(f => f.transform.position)));
			followers = now.Count;
		};
	}
}
