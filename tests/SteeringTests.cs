/*
 * Tests each steering behaviour by building a scene of vehicles, target points and colliders,
 * adding one behaviour component, running a few frames and checking velocity or position. Frames
 * holds the frame stepping and the assertions that both test classes import with using static.
 * Vehicles are made with every force cap set to one value, so a large cap lets a frame's velocity
 * reach the desired one. Each test clears Scene first, and helpers that build several setups clear
 * it again for each setup.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Frames;
using Object = UnityEngine.Object;

// The engine stand-in keeps one scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Frames
{
	/// <summary>
	/// Each frame advances Scene by Program.DeltaTime; a count of zero or less runs nothing.
	/// </summary>
	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
			Scene.Frame(Program.DeltaTime);
	}

	/// <summary>
	/// Passes only when the distance is strictly below `within`, 0.01 by default; the message shows
	/// both vectors.
	/// </summary>
	public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < within, actual + " is not near " + expected);
	}

	/// <summary>
	/// The writer stays as the process's error output after the test ends, until the next call
	/// replaces it, so a test captures before acting.
	/// </summary>
	public static StringWriter CaptureErrors()
	{
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		return errors;
	}
}

public class SteeringTests
{
	public SteeringTests() { Scene.Clear(); }

	// A vehicle whose forces are capped at `force`; a large cap makes its velocity the desired one.
	static AISteering_Vehicle Vehicle(Vector3 at, float force = 1000f)
	{
		GameObject obj = new GameObject("Vehicle");
		obj.transform.position = at;
		// The 4 shows up as the speed a free behaviour reaches. The tether test expects 4 and
		// avoidance expects (-2.83,-2.83), whose length is 4.
		AISteering_Vehicle vehicle = Program.Vehicle(obj, 4f);
		// Setting max_force and the three separate caps together makes `force` the only limit.
		vehicle.max_force = vehicle.max_Thrust = vehicle.max_TurningForce = vehicle.max_BrakingForce = force;
		return vehicle;
	}

	static Transform Point(Vector3 at)
	{
		// A bare object used as a target or formation point; it carries no vehicle.
		GameObject obj = new GameObject("Point");
		obj.transform.position = at;
		return obj.transform;
	}

	[Fact]
	public void SeekMovesToTheTargetAndArrivalSlowsNearIt()
	{
		Transform target = Point(new Vector3(6f, 0f, 0f));
		// Both vehicles have force cap 1, so speed builds over frames. The arrival distance of 8
		// is more than the 6 to the target, so the arriving vehicle slows from the start.
		AISteering_Vehicle plain = Vehicle(Vector3.zero, 1f);
		AISteering_Vehicle arriving = Vehicle(Vector3.zero, 1f);
		plain.gameObject.AddComponent<AISteering_Seek>().target = target;
		AISteering_Seek seek = arriving.gameObject.AddComponent<AISteering_Seek>();
		seek.target = target;
		seek.arrivalBehaviour = true;
		seek.arrivalDistance = 8f;
		// After 15 frames the plain seeker is past x = 1, still on the x axis and faster; 200
		// frames later the arriving one is within 0.2 of the target and almost still.
		Run(15);
		Assert.True(plain.transform.position.x > 1f);
		Assert.InRange(plain.transform.position.y, -0.1f, 0.1f);
		Assert.True(arriving.currentSpeed < plain.currentSpeed);
		Run(200);
		Near(target.position, arriving.transform.position, 0.2f);
		Assert.True(arriving.currentSpeed < 0.2f);
	}

	static Vector3 Push(Vector3 force, Action<AISteering_Vehicle> set = null)
	{
		// Each call starts from an empty scene with a still vehicle that has distinct caps:
		// turning 0.1, thrust 0.3, braking 0.2, force 10 and speed 10. `set` may change these
		// before the force is applied for one frame.
		Scene.Clear();
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero, 10f);
		vehicle.max_velocity = 10f;
		vehicle.max_TurningForce = 0.1f;
		vehicle.max_Thrust = 0.3f;
		vehicle.max_BrakingForce = 0.2f;
		set?.Invoke(vehicle);
		vehicle.currentForce = force;
		Run(1);
		return vehicle.velocity;
	}

	[Fact]
	public void VehicleCapsTurningThrustAndBrakingApartThenForceAndSpeedInItsPlane()
	{
		// Traced through Push's caps, with forward along +y: a sideways (1,0) is cut to turning
		// 0.1, forward (0,1) to thrust 0.3, and backward to braking 0.2.
		Near(new Vector3(0.1f, 0f, 0f), Push(new Vector3(1f, 0f, 0f)));
		Near(new Vector3(0f, 0.3f, 0f), Push(Vector3.up));
		Near(new Vector3(0f, -0.2f, 0f), Push(-Vector3.up));
		// A (1,1) force under max_force 0.25 ends with length 0.25, and max_velocity 0.05 caps
		// forward speed.
		Assert.Equal(0.25f, Push(new Vector3(1f, 1f, 0f), v => v.max_force = 0.25f).magnitude, 3);
		Near(new Vector3(0f, 0.05f, 0f), Push(Vector3.up, v => v.max_velocity = 0.05f));
		// Smoothing of 3 turns the 0.3 thrust into 0.1 for the first frame.
		Near(new Vector3(0f, 0.1f, 0f), Push(Vector3.up, v => { v.smoothForces = true; v.accelerationSmoothing = 3f; }));
		// A force along z alone gives nothing in the 2D plane. With fixX, (0,1,1) gives thrust 0.3
		// on y and turning 0.1 on z. With is2D off, (1,1,0) still splits into turning 0.1 and
		// thrust 0.3.
		Near(Vector3.zero, Push(new Vector3(0f, 0f, 1f)));
		Near(new Vector3(0f, 0.3f, 0.1f), Push(new Vector3(0f, 1f, 1f), v => v.fixX = true));
		Near(new Vector3(0.1f, 0.3f, 0f), Push(new Vector3(1f, 1f, 0f), v => v.is2D = false));
	}

	[Fact]
	public void VehicleMovesThroughItsBodyOrTransformAndFacesItsVelocity()
	{
		AISteering_Vehicle free = Vehicle(Vector3.zero);
		AISteering_Vehicle flat = Vehicle(Vector3.zero);
		// Mass set on a Rigidbody2D (2) or a Rigidbody (3) is read back as the vehicle's mass.
		Rigidbody2D body2D = flat.gameObject.AddComponent<Rigidbody2D>();
		body2D.mass = 2f;
		AISteering_Vehicle solid = Vehicle(Vector3.zero);
		Rigidbody body = solid.gameObject.AddComponent<Rigidbody>();
		body.mass = 3f;
		foreach (AISteering_Vehicle v in new[] { free, flat, solid })
			v.velocity = new Vector3(3f, 0f, 0f);
		// The free vehicle covers 3 in 30 frames at speed 3, so 0.1 per frame. The bodied ones
		// keep body velocity 3 but are expected at 2.9, one frame's step short, and the free one
		// turns its up toward +x.
		Run(30);
		Near(new Vector3(3f, 0f, 0f), free.transform.position);
		Near(new Vector3(1f, 0f, 0f), free.transform.up);
		Near(new Vector3(3f, 0f, 0f), body2D.velocity);
		Near(new Vector3(2.9f, 0f, 0f), flat.transform.position);
		Near(new Vector3(3f, 0f, 0f), body.velocity);
		Near(new Vector3(2.9f, 0f, 0f), solid.transform.position);
		Assert.Equal(2f, flat.mass);
		Assert.Equal(3f, solid.mass);
	}

	// Cross product's z: above zero when the velocity turns to +x of the line to the target.
	static float Lead(AISteering_Vehicle vehicle, Transform target)
	{
		Vector3 toTarget = target.position - vehicle.transform.position;
		return vehicle.velocity.x * toTarget.y - vehicle.velocity.y * toTarget.x;
	}

	// The vehicle starts at the world's origin, then away from it.
	static readonly Vector3[] Places = { Vector3.zero, new Vector3(0f, -20f, 0f) };

	// Starts 5 above `at`, moving along x.
	static Transform MovingTarget(Vector3 at)
	{
		Transform target = Point(at + new Vector3(0f, 5f, 0f));
		target.gameObject.AddComponent<Rigidbody2D>().velocity = new Vector2(3f, 0f);
		return target;
	}

	[Fact]
	public void PursuitLeadsAMovingTarget()
	{
		foreach (Vector3 at in Places)
		{
			Scene.Clear();
			AISteering_Vehicle vehicle = Vehicle(at);
			AISteering_Pursuit pursuit = vehicle.gameObject.AddComponent<AISteering_Pursuit>();
			pursuit.target = MovingTarget(at);
			pursuit.predictionFrames = 1f;
			Run(3);
			// The velocity must point toward the target's side of the start and turn toward +x,
			// ahead of a target moving along +x.
			Assert.True(Vector3.Dot(vehicle.velocity, pursuit.target.position - at) > 0f);
			Assert.True(Lead(vehicle, pursuit.target) > 0.1f);
		}
	}

	[Fact]
	public void EvadeFleesFromWhereAMovingTargetWillBe()
	{
		foreach (Vector3 at in Places)
		{
			Scene.Clear();
			AISteering_Vehicle vehicle = Vehicle(at);
			AISteering_Evade evade = vehicle.gameObject.AddComponent<AISteering_Evade>();
			evade.target = MovingTarget(at);
			evade.predictionFrames = 1f;
			Run(3);
			// The velocity must point away from the target and turn toward -x, away from where the
			// target is heading.
			Assert.True(Vector3.Dot(vehicle.velocity, evade.target.position - at) < 0f);
			Assert.True(Lead(vehicle, evade.target) < -0.1f);
		}
	}

	[Fact]
	public void AvoidMovesAwayFromTheTarget()
	{
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero);
		vehicle.gameObject.AddComponent<AISteering_Avoid>().target = Point(new Vector3(1f, 1f, 0f));
		Run(1);
		// The target at (1,1) lies along (0.707,0.707), so moving away at 4 gives (-2.83,-2.83).
		Near(new Vector3(-2.83f, -2.83f, 0f), vehicle.velocity);
	}

	[Fact]
	public void SeekPursuitAvoidAndEvadeDoNothingOutsideAFiniteRange()
	{
		Transform target = Point(new Vector3(10f, 0f, 0f));
		AISteering_Seek seek = Vehicle(Vector3.zero).gameObject.AddComponent<AISteering_Seek>();
		AISteering_Pursuit pursuit = Vehicle(Vector3.zero).gameObject.AddComponent<AISteering_Pursuit>();
		AISteering_Avoid avoid = Vehicle(Vector3.zero).gameObject.AddComponent<AISteering_Avoid>();
		AISteering_Evade evade = Vehicle(Vector3.zero).gameObject.AddComponent<AISteering_Evade>();
		seek.target = pursuit.target = avoid.target = evade.target = target;
		seek.infiniteRange = pursuit.infiniteRange = avoid.infiniteRange = evade.infiniteRange = false;
		// At distance 10 with range 3 no vehicle moves in five frames. At distance 2, seek and
		// pursuit move toward +x while avoid and evade move toward -x.
		seek.range = pursuit.range = avoid.range = evade.range = 3f;
		Run(5);
		foreach (AISteering_Vehicle v in Scene.Objects.Select(o => o.GetComponent<AISteering_Vehicle>()).Where(v => v != null))
			Near(Vector3.zero, v.transform.position);
		target.position = new Vector3(2f, 0f, 0f);
		Run(1);
		Assert.True(seek.GetComponent<AISteering_Vehicle>().velocity.x > 0f);
		Assert.True(pursuit.GetComponent<AISteering_Vehicle>().velocity.x > 0f);
		Assert.True(avoid.GetComponent<AISteering_Vehicle>().velocity.x < 0f);
		Assert.True(evade.GetComponent<AISteering_Vehicle>().velocity.x < 0f);
		// Once the target is out of range again, pursuit and evasion add no more force.
		target.position = new Vector3(10f, 0f, 0f);
		Run(1);
		foreach (Component c in new Component[] { pursuit, evade })
		{
			// Zeroing velocity first lets one frame show whether the behaviour still adds any
			// force.
			c.GetComponent<AISteering_Vehicle>().velocity = Vector3.zero;
			Run(1);
			Near(Vector3.zero, c.GetComponent<AISteering_Vehicle>().velocity);
		}
	}

	[Fact]
	public void WanderStaysWithinItsAmountAndItsPlane()
	{
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero);
		// A speed cap of 1000 keeps the cap from hiding wander's changes.
		vehicle.max_velocity = 1000f;
		AISteering_Wander wander = vehicle.gameObject.AddComponent<AISteering_Wander>();
		wander.maxWanderAmount = 0.5f;
		wander.wanderChangeAmount = 0.3f;
		// Each frame may change velocity by at most maxWanderAmount (0.5, with slack for
		// rounding), z stays 0, and by the end the vehicle is moving.
		for (int i = 0; i < 30; i++)
		{
			Vector3 before = vehicle.velocity;
			Run(1);
			Assert.True((vehicle.velocity - before).magnitude <= 0.5001f);
			Assert.Equal(0f, vehicle.velocity.z);
		}
		Assert.True(vehicle.currentSpeed > 0f);
	}

	[Fact]
	public void TetherPullsBackOverOtherForcesOnlyOutsideItsRadius()
	{
		Transform away = Point(new Vector3(20f, 0f, 0f));
		AISteering_Vehicle outside = Vehicle(new Vector3(10f, 0f, 0f));
		AISteering_Vehicle inside = Vehicle(new Vector3(1f, 0f, 0f));
		foreach (AISteering_Vehicle v in new[] { outside, inside })
		{
			v.gameObject.AddComponent<AISteering_Seek>().target = away;
			v.gameObject.AddComponent<AISteering_TetherToPoint>().allowedRadius = 2f;
		}
		// Both seek a point at x = 20. The vehicle at x = 10, outside radius 2, turns fully back
		// to -4 instead, while the one at x = 1 seeks freely at +4.
		Run(1);
		Near(new Vector3(-4f, 0f, 0f), outside.velocity);
		Near(new Vector3(4f, 0f, 0f), inside.velocity);
	}

	// How far aside a vehicle going forward at 2 has gone. Obstacles come as x, y and radius in turn;
	// `turn` spins the whole scene about z.
	static float Sidestep(bool use2D, int layer, float turn = 0f, int frames = 40, params float[] obstacles)
	{
		Scene.Clear();
		Quaternion spin = Quaternion.Euler(0f, 0f, turn);
		// The default obstacle, radius 0.5 at (0.3,3), sits just right of the path up the y axis;
		// turning away from it gives negative x.
		if (obstacles.Length == 0)
			obstacles = new[] { 0.3f, 3f, 0.5f };
		for (int i = 0; i < obstacles.Length; i += 3)
		{
			GameObject obstacle = new GameObject("Obstacle");
			obstacle.transform.position = spin * new Vector3(obstacles[i], obstacles[i + 1], 0f);
			// Layer 8 is in the avoidance mask 1 << 8, and any other layer is outside it.
			obstacle.layer = layer;
			if (use2D)
				obstacle.AddComponent<CircleCollider2D>().radius = obstacles[i + 2];
			else
				obstacle.AddComponent<SphereCollider>().radius = obstacles[i + 2];
		}
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero, 0.5f);
		vehicle.max_velocity = 2f;
		vehicle.is2D = use2D;
		// Turning the vehicle and its velocity by the same spin as the obstacles keeps the layout
		// unchanged in the vehicle's own frame.
		vehicle.transform.rotation = spin;
		vehicle.velocity = spin * new Vector3(0f, 2f, 0f);
		AISteering_ObstacleAvoidance avoidance = vehicle.gameObject.AddComponent<AISteering_ObstacleAvoidance>();
		avoidance.use2DPhysics = use2D;
		avoidance.agentVisionDistance = 3f;
		avoidance.avoidanceForce = 1f;
		avoidance.maxAvoidanceForce = 1f;
		avoidance.layer = 1 << 8;
		Run(frames);
		// Projecting onto the spun x axis gives the sideways distance whatever the turn.
		return Vector3.Dot(vehicle.transform.position, spin * new Vector3(1f, 0f, 0f));
	}

	[Fact]
	public void ObstacleAvoidanceTurnsAsideFromObstaclesOnItsLayers()
	{
		// On layer 8 the vehicle steps to negative x in 2D, in 3D, and in 3D turned by -90
		// degrees. On layer 9 it goes straight, exactly 0 aside.
		Assert.True(Sidestep(true, 8) < -0.2f);
		Assert.True(Sidestep(false, 8) < -0.2f);
		Assert.True(Sidestep(false, 8, -90f) < -0.2f);
		Assert.Equal(0f, Sidestep(true, 9));
		// A small obstacle close ahead, on the forward ray only, outweighs a farther one on a feeler.
		Assert.True(Sidestep(true, 8, 0f, 1, 0.03f, 1f, 0.05f, -0.7f, 4f, 0.2f) < 0f);
	}

	[Fact]
	public void ContainmentPushesAVehicleBackIntoItsArea()
	{
		AISteering_ContainmentArea area = new GameObject("Area").AddComponent<AISteering_ContainmentArea>();
		area.localSpace_bottom_left_back = new Vector3(-5f, -5f, -1f);
		area.localSpace_top_right_front = new Vector3(5f, 5f, 1f);
		AISteering_Vehicle vehicle = Vehicle(new Vector3(3f, 0f, 0f), 0.5f);
		// The vehicle starts at x = 3 heading +x at 4, toward the area's face at x = 5. After 60
		// frames it must have slowed below 1 on x and still be short of that face.
		vehicle.velocity = new Vector3(4f, 0f, 0f);
		AISteering_Containment containment = vehicle.gameObject.AddComponent<AISteering_Containment>();
		containment.area = area;
		containment.containmentForce = 1f;
		containment.predictionTime = 1f;
		Run(60);
		Assert.True(vehicle.velocity.x < 1f);
		Assert.True(vehicle.transform.position.x < 5f);
	}

	[Fact]
	public void ContainmentAreaCornersClampToItsOrigin()
	{
		AISteering_ContainmentArea area = new GameObject("Area").AddComponent<AISteering_ContainmentArea>();
		area.transform.position = new Vector3(10f, 0f, 0f);
		// The area is at x = 10, so a world x of 12 for bottom-left-back and 8 for top-right-front
		// both clamp to local 0. The y and z values already lie on their own sides and stay.
		// Reading back adds the area's position: (10,-2,-3).
		area.Bottom_Left_Back = new Vector3(12f, -2f, -3f);
		area.Top_Right_Front = new Vector3(8f, 2f, 3f);
		Near(new Vector3(0f, -2f, -3f), area.localSpace_bottom_left_back);
		Near(new Vector3(0f, 2f, 3f), area.localSpace_top_right_front);
		Near(new Vector3(10f, -2f, -3f), area.Bottom_Left_Back);
	}

	static AISteering_Path Path(PathTypes type, params Vector3[] nodes)
	{
		// The nodes are stored as local positions on a new path object with radius 0.5.
		AISteering_Path path = new GameObject("Path").AddComponent<AISteering_Path>();
		path.pathType = type;
		path.pathRadius = 0.5f;
		path.localPathNodes = nodes;
		return path;
	}

	[Fact]
	public void PathFollowingStopsAtTheLastNodeAndTakesANewPath()
	{
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero, 1f);
		AISteering_PathFollow follow = vehicle.gameObject.AddComponent<AISteering_PathFollow>();
		// The first node lies off the vehicle's plane; it is reached all the same.
		follow.path = Path(PathTypes.Standard, new Vector3(0f, 4f, 1f), new Vector3(4f, 4f, 0f));
		follow.arrivalBehaviour = true;
		follow.arrivalDistance = 2f;
		// With arrival from 2 units the vehicle stops within 0.3 of the last node. SetNewPath then
		// sends it along a one-node path to (-4,0,0).
		Run(150);
		Near(new Vector3(4f, 4f, 0f), vehicle.transform.position, 0.3f);
		Assert.True(vehicle.currentSpeed < 0.3f);
		follow.SetNewPath(Path(PathTypes.Standard, new Vector3(-4f, 0f, 0f)));
		Run(150);
		Near(new Vector3(-4f, 0f, 0f), vehicle.transform.position, 0.3f);
	}

	[Fact]
	public void PathNextNodeByType()
	{
		Vector3[] nodes = { Vector3.zero, Vector3.up, Vector3.one };
		// With three nodes: Standard stays at the last node, 2. Loop goes from 2 to 0. Return
		// steps back from 2 to 1 and from 1 to 0, and forward from 0 to 1. Loop from 0 with -1
		// gives 0.
		Assert.Equal(2, Path(PathTypes.Standard, nodes).GetNextPathNode(2, 1));
		Assert.Equal(0, Path(PathTypes.Loop, nodes).GetNextPathNode(2, 1));
		Assert.Equal(1, Path(PathTypes.Return, nodes).GetNextPathNode(2, -1));
		Assert.Equal(1, Path(PathTypes.Return, nodes).GetNextPathNode(0, 1));
		Assert.Equal(0, Path(PathTypes.Return, nodes).GetNextPathNode(1, -1));
		Assert.Equal(0, Path(PathTypes.Loop, nodes).GetNextPathNode(0, -1));
	}

	[Fact]
	public void VisionSeesOtherActiveVehiclesWithinItsRadius()
	{
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero);
		AISteering_Vision vision = vehicle.gameObject.AddComponent<AISteering_Vision>();
		AISteering_Vehicle near = Vehicle(new Vector3(3f, 0f, 0f));
		Vehicle(new Vector3(6f, 0f, 0f));
		Vehicle(new Vector3(1f, 0f, 0f)).gameObject.SetActive(false);
		Run(1);
		// Only the vehicle at distance 3 is listed. The one at 6 is beyond reach, the inactive one
		// at 1 is skipped, and the vehicle itself is left out.
		Assert.Equal(new[] { near }, vision.Neighbours);
	}

	// The velocity that a group behaviour gives a still vehicle beside one neighbour.
	static Vector3 Group<T>(Vector3 neighbour, Action<T> set = null) where T : Component
	{
		Scene.Clear();
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero);
		vehicle.gameObject.AddComponent<AISteering_Vision>();
		T behaviour = vehicle.gameObject.AddComponent<T>();
		set?.Invoke(behaviour);
		// The neighbour moves up at 1 so that alignment has a heading to copy.
		Vehicle(neighbour).velocity = Vector3.up;
		Run(1);
		return vehicle.velocity;
	}

	[Fact]
	public void SeparationCohesionAndAlignmentSteerByNeighbours()
	{
		// Separation pushes away from a neighbour at 0.5 but gives nothing at 3, cohesion pulls
		// toward one at 3, and alignment takes up the neighbour's heading.
		Near(new Vector3(-1f, 0f, 0f), Group<AISteering_Separation>(new Vector3(0.5f, 0f, 0f)));
		Near(new Vector3(1f, 0f, 0f), Group<AISteering_Cohesion>(new Vector3(3f, 0f, 0f)));
		Near(Vector3.up, Group<AISteering_Alignment>(new Vector3(3f, 0f, 0f)));
		Near(Vector3.zero, Group<AISteering_Separation>(new Vector3(3f, 0f, 0f)));
	}

	[Fact]
	public void FlockingWeighsSeparationCohesionAndAlignment()
	{
		Vector3 close = new Vector3(0.5f, 0f, 0f);
		// With default weights a close neighbour gives straight up. Zeroing cohesion and alignment
		// leaves separation's -x, and zeroing separation and alignment leaves cohesion's +x.
		Near(Vector3.up, Group<AISteering_Flocking>(close));
		Near(new Vector3(-1f, 0f, 0f), Group<AISteering_Flocking>(close, f => f.cohesionWeighting = f.alignmentWeighing = 0f));
		Near(new Vector3(1f, 0f, 0f), Group<AISteering_Flocking>(close, f => f.separationWeighting = f.alignmentWeighing = 0f));
	}

	[Fact]
	public void FollowLeaderKeepsBehindOutOfTheWayAndStopsWhenRemoved()
	{
		// Force cap 0 keeps the leader's velocity at (0,2) whatever steering asks.
		AISteering_Vehicle leader = Vehicle(Vector3.zero, 0f);
		leader.velocity = new Vector3(0f, 2f, 0f);
		AISteering_Vehicle behind = Vehicle(new Vector3(0f, -10f, 0f));
		AISteering_FollowLeader follow = behind.gameObject.AddComponent<AISteering_FollowLeader>();
		follow.SetLeader(leader.gameObject);
		// Setting the leader field directly works like SetLeader. The follower 4 ahead, in the
		// leader's path, backs off at -4, and the one 10 behind closes in at +4.
		AISteering_Vehicle ahead = Vehicle(new Vector3(0f, 4f, 0f));
		ahead.gameObject.AddComponent<AISteering_FollowLeader>().leader = leader.gameObject;
		Run(1);
		Near(new Vector3(0f, 4f, 0f), behind.velocity);
		Near(new Vector3(0f, -4f, 0f), ahead.velocity);
		// After RemoveLeader the behaviour adds nothing, so a velocity of (1,0) set by hand stays
		// as it is.
		follow.RemoveLeader();
		behind.velocity = new Vector3(1f, 0f, 0f);
		Run(1);
		Near(new Vector3(1f, 0f, 0f), behind.velocity);
	}

	[Fact]
	public void FollowLeaderRefusesALeaderWithoutAVehicle()
	{
		StringWriter errors = CaptureErrors();
		AISteering_Vehicle vehicle = Vehicle(Vector3.zero);
		// Within one frame the error text is logged and the vehicle stays still.
		vehicle.gameObject.AddComponent<AISteering_FollowLeader>().SetLeader(Point(Vector3.up).gameObject);
		Run(1);
		Assert.Contains("Leader object does not have AISteering_Vehicle script", errors.ToString());
		Near(Vector3.zero, vehicle.velocity);
	}

	static AISteering_FollowFormationObject Follower(AISteering_FormationObject formation)
	{
		// Each follower starts at (0,-6) with force cap 1; null gives a follower with no
		// formation.
		AISteering_FollowFormationObject follower = Vehicle(new Vector3(0f, -6f, 0f), 1f).gameObject.AddComponent<AISteering_FollowFormationObject>();
		follower.formation = formation;
		return follower;
	}

	[Fact]
	public void FormationObjectGivesPointsInTurnAndMovesFollowersUp()
	{
		AISteering_FormationObject formation = new GameObject("Formation").AddComponent<AISteering_FormationObject>();
		Transform[] points = { Point(new Vector3(-2f, -2f, 0f)), Point(new Vector3(0f, -2f, 0f)), Point(new Vector3(2f, -2f, 0f)) };
		// Points become children of the formation, and followers take them in the order they were
		// made, so follower i ends at point i.
		foreach (Transform p in points)
			p.parent = formation.transform;
		AISteering_FollowFormationObject[] followers = { Follower(formation), Follower(formation), Follower(formation) };
		Run(120);
		for (int i = 0; i < 3; i++)
			Near(points[i].position, followers[i].transform.position, 0.3f);
		// When follower 0 leaves, the others each move up one point.
		formation.LeaveFormation(followers[0]);
		Run(120);
		Near(points[0].position, followers[1].transform.position, 0.3f);
		Near(points[1].position, followers[2].transform.position, 0.3f);
	}

	[Fact]
	public void FormationObjectLogsAFullFormationAndAFollowerWithoutOne()
	{
		StringWriter errors = CaptureErrors();
		AISteering_FormationObject formation = new GameObject("Formation").AddComponent<AISteering_FormationObject>();
		Point(Vector3.up).parent = formation.transform;
		// One point and two followers: the second finds the formation full, and the follower with
		// no formation logs its own error.
		Follower(formation);
		Follower(formation);
		Follower(null);
		Run(1);
		Assert.Contains("All formation points assigned to Formation", errors.ToString());
		Assert.Contains("tried to enter formation without having", errors.ToString());
	}

	static AISteering_DynamicFormation Leader()
	{
		// Force cap 0 keeps the leader from steering, and rows hold 2; one frame runs before any
		// follower joins.
		AISteering_DynamicFormation formation = Vehicle(Vector3.zero, 0f).gameObject.AddComponent<AISteering_DynamicFormation>();
		formation.rowSize = 2;
		Run(1);
		return formation;
	}

	static AISteering_FollowDynamicFormation DynamicFollower()
	{
		return Vehicle(new Vector3(0f, -4f, 0f), 1f).gameObject.AddComponent<AISteering_FollowDynamicFormation>();
	}

	[Fact]
	public void DynamicFormationShapesPlaceTheirFollowers()
	{
		AISteering_DynamicFormation formation = Leader();
		for (int i = 0; i < 4; i++)
			DynamicFollower().SetFormationLeader(formation);
		float[][] expected =
		{
			new[] { -1.5f, 0f, -0.5f, 0f, 0.5f, 0f, 1.5f, 0f },
			new[] { -0.5f, 0.5f, 0.5f, 0.5f, -0.5f, -0.5f, 0.5f, -0.5f },
			new[] { 0f, 1f, -0.5f, 0f, 0.5f, 0f, -1f, -1f },
			new[] { -1.5f, -1.25f, -0.5f, -0.25f, 0.5f, 0.75f, 1.5f, -0.25f },
			new[] { -1.5f, 1.25f, -0.5f, 0.25f, 0.5f, -0.75f, 1.5f, 0.25f },
			new[] { 0f, 1f, -1f, 0f, 0f, -1f, 1f, 0f },
		};
		// Shapes are cast from 0 to 5, so the rows of expected follow the order of FormationTypes.
		// The first row is a line spaced 1 apart around the leader: -1.5, -0.5, 0.5, 1.5.
		for (int shape = 0; shape < expected.Length; shape++)
		{
			formation.formationType = (AISteering_DynamicFormation.FormationTypes)shape;
			formation.RecalculateFormationPoints();
			for (int i = 0; i < 4; i++)
				Near(new Vector3(expected[shape][2 * i], expected[shape][2 * i + 1], 0f), formation.GetFormationPoint(i));
		}
	}

	[Fact]
	public void DynamicFormationFollowersJoinLeaveAndFreeTheirSlotWhenDestroyed()
	{
		AISteering_DynamicFormation formation = Leader();
		AISteering_FollowDynamicFormation[] followers = { DynamicFollower(), DynamicFollower(), DynamicFollower() };
		// Joining by GameObject and by component reach the same formation; three followers in a
		// line end at x = -1, 0 and 1.
		followers[0].SetFormationLeader(formation.gameObject);
		followers[1].SetFormationLeader(formation);
		followers[2].SetFormationLeader(formation.gameObject);
		Run(120);
		for (int i = 0; i < 3; i++)
			Near(new Vector3(i - 1f, 0f, 0f), followers[i].transform.position, 0.3f);
		// Leaving drops the follower from the list, and the remaining two close up to x = -0.5 and
		// 0.5.
		followers[1].LeaveFormation();
		Run(120);
		Assert.Equal(new[] { followers[0], followers[2] }, formation.formationFollowers);
		Near(new Vector3(0.5f, 0f, 0f), followers[2].transform.position, 0.3f);
		// Destroying a follower frees its slot within one frame and renumbers the rest from 0.
		Object.Destroy(followers[0].gameObject);
		Run(1);
		Assert.Equal(new[] { followers[2] }, formation.formationFollowers);
		Assert.Equal(0, followers[2].formationIndex);
		// Taking another leader gives up the old slot.
		followers[2].SetFormationLeader(Leader().gameObject);
		Assert.Empty(formation.formationFollowers);
	}
}
