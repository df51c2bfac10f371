/*
 * Missile obstacle spawned 14 units nearer the origin than the player along the -30 degree slope
 * and 2 to 5 units up. It then moves along the slope at a random speed between minSpeed and
 * maxSpeed, spinning 100 degrees per second around x.
 */
using UnityEngine;

public class MissileController : ObstacleController
{
    public float minSpeed;
    public float maxSpeed;


    public override void Spawn(Transform playerpos)
    {
        float dist = playerpos.position.magnitude - 14;

        Vector3 v = Quaternion.AngleAxis(-30, Vector3.forward) * Vector3.right * dist;
        v.y += 2 + Random.value * 3;
        transform.position = v;
    }

    protected override Vector3 GetVelocity() {
        return Quaternion.AngleAxis(-30, Vector3.forward) * Vector3.right * (minSpeed + (maxSpeed - minSpeed) * Random.value);
    }
    protected override Vector3 GetRotation() {
        return new Vector3(100, 0, 0);
    }
}
