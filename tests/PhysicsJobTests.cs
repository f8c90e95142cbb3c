/*
 * Covers behaviour that depends on physics: a friction area slowing a fired bullet, a laser whose
 * length comes from a ray cast, and a rigidbody character that falls, rests, walks and jumps. The
 * first test goes through the Knight setup and typed commands. The other two call Engine.Reset,
 * build bare GameObjects and step Engine.Frame directly, without a host.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs that rest on the stand-in's physics: overlap queries, ray casts, falling and resting bodies.
public class PhysicsJobTests
{
    [Fact]
    public void FrictionAreaSlowsTheGunsBulletWhichLeavesItAtFrictionSpeed()
    {
        // The area spawned just behind the Knight's muzzle, in the Lobby the host builds with the project's settings.
        var host = Play.Knight("hold Mouse1", "frames 20", "spawn FrictionArea -0.7 0.7 3.5", "frames 1", "press Mouse0", "frames 2");
        // Single() fails if the spawn or the shot produced no object or more than one.
        var area = Engine.Named("FrictionArea(Clone)").Single().transform;
        var bullet = Engine.Named("Bullet(Clone)").Single().GetComponent<Rigidbody>();
        // Two frames after firing, the bullet already moves at 0.5 inside the area; 80 frames
        // later it is over 3.1 units from the area and still at 0.5, so leaving the area does not
        // restore its speed.
        Assert.Equal(0.5f, bullet.velocity.magnitude, 3);

        Play.Run(host, "frames 80");
        Assert.True(Vector3.Distance(bullet.transform.position, area.position) > 3.1f);
        Assert.Equal(0.5f, bullet.velocity.magnitude, 3);
    }

    [Theory]
    [InlineData(true, 4.5f)]
    [InlineData(false, 20f)]
    public void LaserReachesTheColliderItsRayHits(bool wall, float length)
    {
        Engine.Reset();
        if (wall)
        {
            new GameObject("Wall", typeof(BoxCollider)).transform.position = new Vector3(0, 0, 5);
        }
        var laser = new GameObject("Laser", typeof(ProjectileLaser)).GetComponent<ProjectileLaser>();
        laser.lifeTime = 10;
        laser.maxLength = 20;
        laser.chargeUpTime = 1;
        laser.maxRadius = 1;

        // One frame is enough for the laser's length to be set.
        Engine.Frame();

        Assert.Equal(length, laser.transform.localScale.z, 3);
    }

    [Fact]
    public void RigidbodyCharacterFallsRestsAndMoves()
    {
        Engine.Reset();
        var floor = new GameObject("Floor", typeof(BoxCollider));
        // The floor is a 40 by 1 by 40 box centred at y = -0.5, so its top face lies at y = 0.
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.transform.localScale = new Vector3(40, 1, 40);
        var player = new GameObject("Player", typeof(PlayerMovement2), typeof(BoxCollider));
        player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        player.transform.position = new Vector3(0, 3, 0);
        var movement = player.GetComponent<PlayerMovement2>();
        movement.moveSpeed = 5;
        movement.overlapRadius = 0.2f;
        movement.overlapOffset = Vector3.down;

        for (int i = 0; i < 100; i++) Engine.Frame();
        // A collider 2 units tall resting on y = 0 settles with its centre at y = 1.
        Assert.Equal(1, player.transform.position.y, 2);
        Assert.Equal(0, player.transform.position.x, 3);

        for (int i = 0; i < 50; i++)
        {
            // Move is called before every frame with a distant forward look target; 50 frames at
            // moveSpeed 5 carrying the body 5 units matches 0.1 s per frame.
            movement.Move(Vector3.right, false, false, Vector3.forward * 9999);
            Engine.Frame();
        }
        Assert.Equal(5, player.transform.position.x, 1);
        Assert.Equal(1, player.transform.position.y, 2);

        // A single Move with the third flag set lifts the body above 2 within 10 frames, and it is
        // back at rest at 1 after 200 more.
        movement.Move(Vector3.zero, false, true, Vector3.forward * 9999);
        for (int i = 0; i < 10; i++) Engine.Frame();
        Assert.True(player.transform.position.y > 2);
        for (int i = 0; i < 200; i++) Engine.Frame();
        Assert.Equal(1, player.transform.position.y, 2);
    }
}
