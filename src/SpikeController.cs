/*
 * Spike obstacle placed 14 units farther from the origin than the player along the -30 degree
 * slope, 0 to 5 units up and at a random angle. It moves along the slope at a random speed between
 * minSpeed and maxSpeed while spinning around y.
 */
using UnityEngine;

public class SpikeController : ObstacleController
{
    public float minSpeed;
    public float maxSpeed;


    public override void Spawn(Transform playerpos)
    {
        float dist = playerpos.position.magnitude + 14;

        Vector3 v = Quaternion.AngleAxis(-30, Vector3.forward) * Vector3.right * dist;
        v.y += Random.value * 5;
        transform.rotation = Quaternion.Euler(0, 0, Random.value * 360);
        transform.position = v;
    }

    protected override Vector3 GetVelocity() {
        return Quaternion.AngleAxis(-30, Vector3.forward) * Vector3.right * (minSpeed + (maxSpeed - minSpeed) * Random.value);
    }
    protected override Vector3 GetRotation() {
        return new Vector3(0, 100, 0);
    }

    /// <summary>
    /// Trigger contact kills with the electric sound.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null)
        {
            pc.Die(true, electric: true);
        }
    }
}
