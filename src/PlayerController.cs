/*
 * Controls the falling player. FixedUpdate turns horizontal input into rotation, spends energy on
 * left input and sets drag from the tilt. Update drives wind and cloth volumes, the low-energy
 * alarm and the bob animation. GameManager calls LockTo and Unlock around a drone minigame, and
 * sections, obstacles and spikes call Die.
 */
using TMPro;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float minDrag;
    public float maxDrag;

    public float rotationSpeed;
    public float rotationDecay;
    public float rotationDecayTarget;
    public float minAngle;
    public float maxAngle;

    public float energy = 1;
    public Vector2 startingVelocity;

    public float energyFactor;

    public EnergybarScript energybar;

    Rigidbody2D rb;
    CapsuleCollider2D coll;

    bool locked;
    [HideInInspector]
    public bool dead;

    public AudioSource wind;
    public AudioSource cloth;
    public float maxVolCloth;
    public float angleClothSoundStart;
    public float maxVolWind;
    public float minVolWind;
    public float maxVolWindSpeed;
    public float minVolWindSpeed;
    public AudioSource die;
    public AudioSource bzzt;
    public AudioSource lowEnergy;

    public Transform animate;

    public TextMeshPro tutorial;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.velocity = startingVelocity;
        coll = GetComponent<CapsuleCollider2D>();

        if (PlayerPrefs.GetInt("playerTut", 0) == 1)
        {
            Destroy(tutorial);
        }
    }

    void Update()
    {
        // After 6 seconds of level time the tutorial counts as seen.
        if (Time.timeSinceLevelLoad > 6) {
            PlayerPrefs.SetInt("playerTut", 1);
            Destroy(tutorial);
        }

        // With speeds 2 and 10, a speed of 6 gives 0.5, so the wind volume sits halfway between
        // its limits.
        float velocityAmount_rel = Mathf.Clamp01((rb.velocity.magnitude - minVolWindSpeed) / (maxVolWindSpeed - minVolWindSpeed));
        wind.volume = minVolWind + velocityAmount_rel * (maxVolWind - minVolWind);

        if (!dead && rb.rotation > angleClothSoundStart) {
            // Rises linearly from 0 at angleClothSoundStart to maxVolCloth at maxAngle.
            cloth.volume = maxVolCloth * ((rb.rotation - angleClothSoundStart) / (maxAngle - angleClothSoundStart));
        } else {
            cloth.volume = 0;
        }

        if (locked) {
            // Pinned one unit above the parent drone and kept level while locked.
            transform.localPosition = Vector3.up;
            rb.rotation = 0;
        }

        if (energy < 0.2 && !lowEnergy.isPlaying && !dead)
        {
            lowEnergy.Play();
        }
        else if (energy >= 0.2 && lowEnergy.isPlaying)
        {
            lowEnergy.Stop();
        }

        if (!dead) {
            Vector3 rot = animate.localRotation.eulerAngles;
            rot.x = Mathf.Sin(Time.time) * 10;
            animate.localRotation = Quaternion.Euler(rot);
        }
    }

    void FixedUpdate()
    {
        if (!locked && !dead) {
            // Right input (+1) gives -rotationSpeed, and steering stops at zero energy; on top of
            // that, rotationDecay is added above rotationDecayTarget and subtracted below it.
            rb.angularVelocity = (energy > 0 ? (rotationSpeed * -1 * Input.GetAxisRaw("Horizontal")) : 0) + (rb.rotation > rotationDecayTarget ? rotationDecay : -rotationDecay);
            rb.rotation = Mathf.Clamp(rb.rotation, minAngle, maxAngle);

            // Only left input drains energy: axis -1, energyFactor 0.5 and a 0.02 s step cost
            // 0.01.
            if (Input.GetAxisRaw("Horizontal") < 0) {
                energy += Input.GetAxisRaw("Horizontal") * energyFactor * Time.fixedDeltaTime;
            }
            // Also caps the 0.25 bonus from a hacked drone at 1.
            energy = Mathf.Clamp01(energy);
            energybar.setEnergy(energy);

            float range = Mathf.Abs(maxAngle - minAngle);
            float dist = Mathf.Abs(rb.rotation - minAngle) / range;
            // Drag is maxDrag at minAngle and minDrag at maxAngle, linear in between; with limits
            // -30 and 30, a rotation of 0 gives the midpoint.
            rb.drag = dist * (minDrag - maxDrag) + maxDrag;
        }
    }

    public void LockTo(Transform to) {
        rb.rotation = 0;        
        rb.isKinematic = true;
        transform.rotation = Quaternion.identity;
        transform.parent = to;

        locked = true;
        // Disabling the collider keeps the locked player out of collisions and triggers.
        coll.enabled = false;
    }

    public void Unlock() {
        rb.isKinematic = false;
        rb.velocity = startingVelocity;
        transform.parent = null;

        locked = false;
        coll.enabled = true;
    }

    public void Die(bool forceful, bool electric = false) {
        // The first call does the death handling; later calls only replay the sound when forceful.
        if (!dead) {
            GameManager manager = FindObjectOfType<GameManager>();
            manager.mainMusic.Stop();
            manager.deathMusic.Play();

            lowEnergy.Stop();

            if (electric) {
                bzzt.Play();
            } else {
                die.Play();
            }
            
            dead = true;
            GetComponent<ConstantForce2D>().enabled = false;
            rb.drag = 0;
        } else {
            if (forceful) {
                if (electric) 
                {
                    bzzt.Play();
                }
                else {
                    die.Play();
                }
            }
        }
    }
}
