/*
 * Runs the gameplay loop from the camera object: raises difficulty by 0.1 per second, spawns
 * drones and obstacles on a fixed tick, and follows the player with an optional zoom. Drones call
 * StartDroneGame on contact. The minigame this creates reports back through DroneGameSuccess or
 * DroneGameFailure, and both end in DroneGameEnd, which unlocks the player and clears
 * currentDroneGame. Spawned objects join the level generator's queue, which destroys them once
 * they are far from the player.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public PlayerController player;
    Vector3 offsetToPlayer;

    Camera cam;


    public DroneGame[] droneGamePrefabs;
    public ObstacleController[] obstaclePrefabs;

    public AudioSource onDroneGameSuccess;
    public AudioSource onDroneGameFail;
    public AudioSource onMenuBeep;

    public AudioSource mainMusic;
    public AudioSource deathMusic;

    DroneGame currentDroneGame;

    float usualCamSize;

    float difficulty;

    public GameObject pauseMenu;

    Vector3 additionalOffset;
    float destCamSize;
    bool zoomIn;
    float zoomFactor;
    public float zoomSpeed;

    float spawnCounter;
    public float spawnEvery;
    public float obstacleLikelihood;
    public float obstacleLikelihoodConvergence;
    public float obstacleLikelihoodConvergenceFactor;
    public float droneMinDelay;
    public float droneMaxDelay;
    public float droneMaxDelayConvergence;
    public float droneMaxDelayConvergenceFactor;
    float nextDrone;
    public DroneController drone;

    LevelGenerator lvlgen;

    DroneController currentDrone;

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
        lvlgen = GetComponent<LevelGenerator>();

        offsetToPlayer = transform.position - player.transform.position;

        usualCamSize = cam.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        difficulty += Time.deltaTime * 0.1f;

        // Advances by exactly spawnEvery so ticks stay on a fixed grid; after a long frame the
        // missed ticks are caught up one per frame.
        if (Time.timeSinceLevelLoad > spawnCounter + spawnEvery) {
            spawnCounter += spawnEvery;

            // nextDrone starts at zero, so the first tick spawns a drone.
            if (nextDrone < Time.timeSinceLevelLoad) {
                float dist = player.transform.position.magnitude + 14;

                Vector3 v = Quaternion.AngleAxis(-30, Vector3.forward) * Vector3.right * dist;
                v.y += 1 + Random.value * 3;

                

                DroneController d = Instantiate(drone, v, Quaternion.identity);
                d.gameManager = this;
                d.speed += Random.value;
                lvlgen.existingSections.Enqueue(d.transform);

                // The maximum delay moves from droneMaxDelay towards droneMaxDelayConvergence as
                // difficulty grows: with 10, 4, factor 1 and difficulty 1 it is 4 + 6 × 0.5 = 7.
                float sampleMaxDelay = droneMaxDelayConvergence - (droneMaxDelayConvergence - droneMaxDelay) * (1f / (1f + difficulty/ droneMaxDelayConvergenceFactor));
                nextDrone += droneMinDelay + Random.value * (sampleMaxDelay - droneMinDelay);
            }

            // Per-tick obstacle chance, starting at obstacleLikelihood and approaching
            // obstacleLikelihoodConvergence as difficulty rises.
            if (obstacleLikelihoodConvergence + (obstacleLikelihood - obstacleLikelihoodConvergence) * (1f / (1f + difficulty / obstacleLikelihoodConvergenceFactor)) > Random.value) {
                // spawn obstacle
                ObstacleController obst = Instantiate(obstaclePrefabs[Random.Range(0, obstaclePrefabs.Length)]);
                obst.Spawn(player.transform);
                lvlgen.existingSections.Enqueue(obst.transform);
            }
        }


        if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape)) {

            if (player.dead) {
                return; // ignore this input. We know there is a deathscreen for restart/menu already
            }

            PauseGame(); //should runon timescale! be careful 

        }
    }

    void LateUpdate()
    {
        // zoomFactor ramps between 0 and 1 at zoomSpeed per second, so a zoomSpeed of 2 gives a
        // full zoom in half a second.
        zoomFactor = Mathf.Clamp01(zoomFactor + zoomSpeed * Time.deltaTime * (zoomIn ? 1 : -1));

        transform.position = player.transform.position + offsetToPlayer + Vector3.Lerp(Vector3.zero, additionalOffset, zoomFactor);
        cam.orthographicSize = Mathf.Lerp(usualCamSize, destCamSize, zoomFactor);
    }

    public void StartDroneGame(DroneController drone, PlayerController player) {
        if (currentDroneGame == null)
        {
            DroneGame prefab;
            // MinimumDifficulty is not virtual and returns 0, while difficulty never drops below
            // 0, so the first draw is always accepted.
            do {
                prefab = droneGamePrefabs[Random.Range(0, droneGamePrefabs.Length)];
            } while(prefab.MinimumDifficulty() > difficulty);

            DroneGame g = Instantiate(prefab, drone.transform);
            g.manager = this;

            currentDrone = drone;
            currentDroneGame = g;

            player.LockTo(drone.transform);
        }
    }

    public bool InDroneGame() {
        return currentDroneGame != null;
    }

    public float GetDifficulty()
    {
        return difficulty;
    }

    public void DroneGameSuccess() {
        onDroneGameSuccess.Play();

        // Not clamped here; the player's FixedUpdate caps energy at 1 once the player is unlocked.
        player.energy += 0.25f;

        currentDrone.Die();
        DroneGameEnd();
    }

    public void DroneGameFailure() {
        onDroneGameFail.Play();

        // Unlike on success, the drone stays kinematic and keeps flying, only with solid
        // colliders.
        currentDrone.colls[0].isTrigger = false;
        currentDrone.colls[1].isTrigger = false;

        DroneGameEnd();
    }

    void DroneGameEnd() {
        ResetCam();

        player.Unlock();

        currentDrone.hackingSound.Stop();

        // Clearing the reference lets InDroneGame return false, so the next drone can start a
        // game.
        Destroy(currentDroneGame.gameObject);
        currentDroneGame = null;
    }

    public void ResetCam() {
        zoomIn = false;
    }

    public void CamToParams(Vector3 additionalOffset, float destCamSize) {
        this.additionalOffset = additionalOffset;
        this.destCamSize = destCamSize;

        zoomFactor = 0;
        zoomIn = true;
    }


    public void PauseGame()
    {
        Time.timeScale = 0;
        pauseMenu.gameObject.SetActive(true);
    }


    public void ContinueGame()
    {
        Time.timeScale = 1;
        pauseMenu.gameObject.SetActive(false);
    }
}
