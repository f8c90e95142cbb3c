using UnityEngine;
using Xunit;

// Jobs that rest on the stand-in's physics: overlap queries, ray casts, falling and resting bodies.
public class PhysicsJobTests
{
    static Rigidbody Body(string name, Vector3 position, Vector3 velocity)
    {
        var go = new GameObject(name, typeof(Rigidbody), typeof(SphereCollider));
        go.transform.position = position;
        var body = go.GetComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = velocity;
        return body;
    }

    [Fact]
    public void FrictionAreaSlowsBodiesInsideItsRadiusOnly()
    {
        Engine.Reset();
        var area = new GameObject("Friction", typeof(ProjectileFrictionArea)).GetComponent<ProjectileFrictionArea>();
        area.lifeTime = 10;
        area.explosionRadius = 3;
        area.frictionSpeed = 1;
        var inside = Body("Inside", new Vector3(1, 0, 0), new Vector3(10, 0, 0));
        var outside = Body("Outside", new Vector3(10, 0, 0), new Vector3(5, 0, 0));

        Engine.Frame();

        Assert.Equal(new Vector3(1, 0, 0), inside.velocity);
        Assert.Equal(new Vector3(5, 0, 0), outside.velocity);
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

        Engine.Frame();

        Assert.Equal(length, laser.transform.localScale.z, 3);
    }

    [Fact]
    public void RigidbodyCharacterFallsRestsAndMoves()
    {
        Engine.Reset();
        var floor = new GameObject("Floor", typeof(BoxCollider));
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
        Assert.Equal(1, player.transform.position.y, 2);
        Assert.Equal(0, player.transform.position.x, 3);

        for (int i = 0; i < 50; i++)
        {
            movement.Move(Vector3.right, false, false, Vector3.forward * 9999);
            Engine.Frame();
        }
        Assert.Equal(5, player.transform.position.x, 1);
        Assert.Equal(1, player.transform.position.y, 2);
    }
}
