/*
 * Tests load a level holding one kind of obstacle through PlayLevel, then call the scripts'
 * collision handlers with hand-built Collision2D values, or set rotations and velocities directly.
 * The results are read from layers, soil area, ball velocities, spawned objects and the database.
 * Obstacle<T> needs exactly one instance of T in the scene, because Single throws otherwise.
 */
using System.Linq;
using DigIt;
using UnityEngine;
using Xunit;

// The obstacles at play: what a collision or a turn, handed to the scripts as the engine's physics would,
// sets off.
public class ObstaclePlayTests
{
	/// <summary>
	/// The level is unlocked before SwitchToLevel, and the 0.1 s wait runs frames after the switch
	/// before any obstacle is looked up.
	/// </summary>
	static Player PlayLevel(int level, params string[] options)
	{
		Player player = Game.Launch(options);
		Game.DB.UnlockLevel(level);
		player.Move("tap PlayButton");
		GameManager.instance.SwitchToLevel(level);
		player.Wait(0.1f);
		return player;
	}

	static T Obstacle<T>() where T : Component
	{
		return Player.Scene<T>().Single();
	}

	/// <summary>
	/// The collision is built as the struck object sees it: the other object's collider and body,
	/// and one contact at that object's position, with the same relative velocity on the collision
	/// and on the contact.
	/// </summary>
	static Collision2D Hit(Component by, Vector2 relativeVelocity)
	{
		return new Collision2D {
			collider = by.GetComponent<Collider2D>(),
			rigidbody = by.GetComponent<Rigidbody2D>(),
			relativeVelocity = relativeVelocity,
			contacts = new[] { new ContactPoint2D { point = by.transform.position, relativeVelocity = relativeVelocity } }
		};
	}

	[Fact]
	public void A_bomb_hit_hard_explodes_cutting_its_hole_and_pushing_the_balls()
	{
		Player player = PlayLevel(1003);
		BombScript bomb = Obstacle<BombScript>();
		float area = Game.SoilArea();

		// A relative speed of 20 is a hard hit. The bomb goes to the hidden layer at once, more
		// than 100 units of soil are removed, every ball gets a velocity and an Explosion appears.
		bomb.gameObject.BroadcastMessage("OnCollisionEnter2D", Hit(Game.Soil().First(), new Vector2(0f, 20f)));

		Assert.Equal(LayerMask.NameToLayer("hidden"), bomb.gameObject.layer);
		Assert.True(area - Game.SoilArea() > 100f);
		Assert.All(Player.Scene<BallScript>(), ball => Assert.NotEqual(Vector2.zero, ball.GetComponent<Rigidbody2D>().velocity));
		Assert.NotEmpty(Player.Scene<Explosion>());

		// The flash grows and fades in a quarter of a second, then is gone
		player.Wait(0.5f);
		Assert.Empty(Player.Scene<Explosion>());
	}

	[Fact]
	public void A_bomb_pushed_gently_blinks_and_explodes_once_it_rests()
	{
		Player player = PlayLevel(1003);
		BombScript bomb = Obstacle<BombScript>();
		Rigidbody2D body = bomb.GetComponent<Rigidbody2D>();
		// At a relative speed of 6 the bomb does not go off while it still moves at 3. It goes off
		// within 0.1 s of its velocity being set to zero.
		body.velocity = new Vector2(3f, 0f);

		bomb.gameObject.BroadcastMessage("OnCollisionEnter2D", Hit(Game.Soil().First(), new Vector2(6f, 0f)));
		player.Wait(0.1f);
		Assert.NotEqual(LayerMask.NameToLayer("hidden"), bomb.gameObject.layer);

		body.velocity = Vector2.zero;
		player.Wait(0.1f);
		Assert.Equal(LayerMask.NameToLayer("hidden"), bomb.gameObject.layer);
	}

	[Fact]
	public void A_bumper_hit_by_a_ball_bumps_it_and_cuts_its_box()
	{
		Player player = PlayLevel(1005);
		BumperTrigger trigger = Obstacle<BumperTrigger>();
		BallScript ball = Player.Scene<BallScript>().Single();
		float area = Game.SoilArea();

		// A ball striking at 3 downward cuts between 5 and 30 units of soil and leaves the ball
		// moving upward.
		trigger.gameObject.BroadcastMessage("OnCollisionEnter2D", Hit(ball, new Vector2(0f, -3f)));

		Assert.InRange(area - Game.SoilArea(), 5f, 30f);
		Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y > 0f);
	}

	[Fact]
	public void A_trapdoor_a_seesaw_and_a_cross_record_their_turn_and_replay_it()
	{
		// The same steps run on three levels, each with one TrapDoorScript obstacle, and --editor
		// makes the record buttons available. A 30 degree turn set during the recording is stored
		// as item 1 with the obstacle's index and an angle of 3000, the degrees times 100.
		foreach (int level in new[] { 1002, 1004, 1005 })
		{
			Player player = PlayLevel(level, "--editor");
			player.Move("tap RecordButton");
			TrapDoorScript turning = Obstacle<TrapDoorScript>();
			turning.door.transform.eulerAngles = new Vector3(0f, 0f, 30f);
			player.Wait(0.1f);
			player.Move("tap EndRecordButton");

			string stored = Game.DB.GetLevelSolution(level).solution;
			Assert.Contains("\"item\":1,\"i\":" + turning.index, stored);
			Assert.Contains("\"angle\":3000", stored);
			// The obstacle is looked up again after the recording ends, and it must no longer be
			// at the recorded 30 degrees until the hint replays the turn.
			turning = Obstacle<TrapDoorScript>();
			Assert.NotEqual(30f, turning.door.transform.eulerAngles.z, 1);

			player.Move("tap HintButton");
			player.Wait(0.2f);
			Assert.Equal(30f, Obstacle<TrapDoorScript>().door.transform.eulerAngles.z, 1);
		}
	}

	[Fact]
	public void A_turbine_sends_air_particles()
	{
		Player player = PlayLevel(1004);
		TurbineScript turbine = Obstacle<TurbineScript>();
		int made = 0;
		// Counting after each of ten fixed steps also counts particles that are gone again before
		// the loop ends. Those still present must be within 2.5 units of the turbine in x.
		for (int i = 0; i < 10; i++)
		{
			player.Wait(Time.fixedDeltaTime);
			made += Player.Scene<AirParticleScript>().Count();
		}
		Assert.True(made > 0);
		Assert.All(Player.Scene<AirParticleScript>(), p => Assert.InRange(p.transform.position.x, turbine.transform.position.x - 2.5f, turbine.transform.position.x + 2.5f));
	}

	[Fact]
	public void Halfway_through_the_burn_the_spark_is_halfway_along_the_fuse()
	{
		Player player = PlayLevel(1000);
		FuseScript fuse = Player.Scene<BallScript>().Single().transform.Find("Fuse").GetComponent<FuseScript>();
		fuse.gameObject.SetActive(true);
		fuse.fuseOn = true;

		// Six seconds is taken as half the burn, and the spark is compared with the midpoint
		// between the fuse's first and last points.
		player.Wait(6f);

		Vector3 middle = (fuse.points[0].position + fuse.points[fuse.points.Length - 1].position) / 2f;
		Assert.True((fuse.spark.position - middle).magnitude < 0.01f);
	}

	[Fact]
	public void A_lit_fuse_explodes_its_ball()
	{
		Player player = PlayLevel(1000);
		BallScript ball = Player.Scene<BallScript>().Single();
		FuseScript fuse = ball.transform.Find("Fuse").GetComponent<FuseScript>();
		fuse.gameObject.SetActive(true);
		fuse.fuseOn = true;
		float area = Game.SoilArea();

		// After 11 s the ball is still on the ball layer. Two seconds later it has exploded: it is
		// on the hidden layer, soil is removed and the restart button is in Alert.
		player.Wait(11f);
		Assert.Equal(LayerMask.NameToLayer("ball"), ball.gameObject.layer);
		player.Wait(2f);

		Assert.Equal(LayerMask.NameToLayer("hidden"), ball.gameObject.layer);
		Assert.True(area > Game.SoilArea());
		Assert.Equal("Alert", GameManager.instance.restartButtonAnim.currentState);
	}
}
