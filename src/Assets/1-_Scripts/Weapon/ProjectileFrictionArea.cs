/*
 * Area projectile that, each physics step, sets every Rigidbody within explosionRadius to move at
 * frictionSpeed along its current direction.
 */
using UnityEngine;

public class ProjectileFrictionArea : ProjectileBasic
{

    public float explosionRadius;
    public float frictionSpeed;

    public override void OnUpdate()
    {
        base.OnUpdate();
        FrictionForce();
    }

    void FrictionForce()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, explosionRadius);

        foreach (var col in cols)
        {
            Rigidbody tempBody = col.gameObject.GetComponent<Rigidbody>();

            if (tempBody != null)
            {
                // Example: velocity (0,0,10) with frictionSpeed 2 becomes (0,0,2). A body at rest
                // stays at rest, because normalising a zero vector gives zero.
                Vector3 temp=Vector3.Normalize(tempBody.velocity);
                tempBody.velocity = temp* frictionSpeed;
            }
        }
    }
}
