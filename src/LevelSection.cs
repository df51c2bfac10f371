/*
 * Slope piece that kills the player on collision, counting a hit faster than 3 units per second as
 * forceful.
 */
using UnityEngine;

public class LevelSection : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null)
        {
            pc.Die(other.relativeVelocity.magnitude > 3);
        }
    }

    public float lenghtOfSection = 10.243f;

 
}
