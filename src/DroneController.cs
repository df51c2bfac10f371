/*
 * Drone that flies in a straight line at a set angle and speed. When a live player touches its
 * trigger, it starts a hacking minigame through GameManager and the player is locked onto it.
 * While kinematic it moves and bobs by itself; Die, called on success, hands it to physics with
 * solid colliders. The tutorial text shows only until the first drone is hacked, which is tracked
 * by the droneTut preference.
 */
using TMPro;
using UnityEngine;

public class DroneController : MonoBehaviour
{
    public float speed;
    public float angle;

    public GameManager gameManager;

    public AudioSource mainSound;
    public AudioSource hackingSound;

    Vector3 velocity;

    public AudioSource landingSound;
    public Transform animate;
    float animOffset;
    [HideInInspector] public BoxCollider2D[] colls;
    [HideInInspector] public Rigidbody2D rb;
    public TextMeshPro tutorial;

    // Start is called before the first frame update
    void Start()
    {
        // Computed here rather than on spawn because GameManager adds its random speed bonus after
        // Instantiate and before Start runs, so the bonus is included.
        velocity = Quaternion.Euler(0, 0, angle) * Vector3.right * speed;
        animOffset = Random.value * Mathf.PI;
        colls = GetComponents<BoxCollider2D>();
        rb = GetComponent<Rigidbody2D>();

        if (PlayerPrefs.GetInt("droneTut", 0) == 1)
        {
            Destroy(tutorial);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (rb.isKinematic) {
            transform.position += velocity * Time.deltaTime;
            animate.localRotation = Quaternion.Euler(Mathf.Sin(Time.time + animOffset) * 10, 0, 0);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null && !pc.dead && !gameManager.InDroneGame())
        {
            if (tutorial != null) 
            {
                Destroy(tutorial);
                
                PlayerPrefs.SetInt("droneTut", 1);
            }


            mainSound.Stop();
            hackingSound.Play();

            landingSound.Play();
            gameManager.StartDroneGame(this, pc);
        }
    }

    public void Die() {
        colls[0].isTrigger = false;
        colls[1].isTrigger = false;
        rb.isKinematic = false;
        rb.velocity = velocity;
    }
}
