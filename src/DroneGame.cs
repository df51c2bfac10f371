/*
 * Base for drone hacking minigames; GameManager sets manager after instantiating one.
 */
using UnityEngine;

public abstract class DroneGame : MonoBehaviour
{
    public GameManager manager;
    public float MinimumDifficulty() { return 0; }
}
