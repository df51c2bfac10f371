/*
 * Fuse-flipping minigame in which fuses start in random orientations. The player moves the cursor
 * arrow with the vertical axis and toggles the focused fuse with space or joystick button 0. It
 * succeeds once every fuse is in the true state and fails when the time limit, shortened by
 * difficulty, runs out. Both results go to the manager, which destroys this game.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class FuseGame : DroneGame
{
    public Transform[] fuses;
    public Transform arrow;
    bool[] fuseStates;

    public float timeToSolve;
    public float convergenceTimeToSolve;
    public float difficultyFactor;
    float startTime;

    int focused;

    public TextMeshPro tutorial;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("fuseTut", 0) == 1)
        {
            Destroy(tutorial);
        }

        startTime = Time.time;
        fuseStates = new bool[fuses.Length];

        // Shrinks the limit towards convergenceTimeToSolve as difficulty rises: with 10, 4, factor
        // 0.5 and difficulty 2 it is 4 + 6 × 1/2 = 7 seconds.
        timeToSolve = convergenceTimeToSolve + (timeToSolve - convergenceTimeToSolve) * (1f / (1f + difficultyFactor * manager.GetDifficulty()));

        // Flips each fuse with even chance and redraws until at least one is false, so the puzzle
        // never starts solved; needs at least one fuse, because All over an empty array is true.
        do {
            for (int i = 0; i < fuses.Length; i++)
            {
                if (Random.value > 0.5) fuseStates[i] = !fuseStates[i];
            }
        } while (fuseStates.All((b) => b));


        for (int i = 0; i < fuses.Length; i++)
        {
            if (fuseStates[i]) fuses[i].Rotate(0, 0, 90);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - startTime > timeToSolve) {
            manager.DroneGameFailure();
            return;
        }

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0)) {
            fuses[focused].Rotate(0, 0, 90);
            fuseStates[focused] = !fuseStates[focused];
            manager.onMenuBeep.Play();

            if (fuseStates.All((b) => b)) {
                PlayerPrefs.SetInt("fuseTut", 1);
                manager.DroneGameSuccess();
                return;
            }
        } else if (Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") > 0 && focused > 0)
        {
            focused --;
            Vector3 arrowPos = arrow.localPosition;
            arrowPos.y = fuses[focused].localPosition.y;
            arrow.localPosition = arrowPos;
            manager.onMenuBeep.Play();
        }
        else if (Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") < 0 && focused < fuses.Length - 1)
        {
            focused ++;
            Vector3 arrowPos = arrow.localPosition;
            arrowPos.y = fuses[focused].localPosition.y;
            arrow.localPosition = arrowPos;
            manager.onMenuBeep.Play();
        }
    }
}
