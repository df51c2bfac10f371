/*
 * Base for moving hazards: subclasses supply position, velocity and spin. Start reads velocity and
 * spin once, Update applies them scaled by frame time, and any collision with the player kills it
 * forcefully.
 */
using UnityEngine;

public abstract class ObstacleController : MonoBehaviour
{
    Vector3 velocity;
    Vector3 rotation;

    void Start()
    {
        velocity = GetVelocity();
        rotation = GetRotation();
    }

    void Update()
    {
        transform.position += velocity * Time.deltaTime;
        transform.rotation *= Quaternion.Euler(rotation * Time.deltaTime);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null)
        {
            pc.Die(true);
        }
    }

    public abstract void Spawn(Transform playerpos);

    protected abstract Vector3 GetVelocity();
    protected abstract Vector3 GetRotation();
}
