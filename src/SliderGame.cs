/*
 * Timing minigame in which an arrow bounces between -1 and 1 on its local y axis, faster with
 * difficulty. Pressing space or joystick button 0 succeeds when the arrow is within 0.25 of the
 * centre and fails otherwise; running past timeToSolve also fails.
 */
using TMPro;
using UnityEngine;

public class SliderGame : DroneGame
{
    public Transform arrow;
    public float speed;
    public float difficultyFactor;
    bool dir;

    public float timeToSolve;
    float startTime;

    public TextMeshPro tutorial;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("sliderTut", 0) == 1)
        {
            Destroy(tutorial);
        }

        startTime = Time.time;
        Vector3 pos = arrow.localPosition;
        pos.y = Random.value * 2 - 1;
        arrow.localPosition = pos;

        if (Random.value > 0.5) dir = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - startTime > timeToSolve) {
            manager.DroneGameFailure();
            return;
        }

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0)) {
            if (Mathf.Abs(arrow.localPosition.y) <= 0.25f) {
                PlayerPrefs.SetInt("sliderTut", 1);
                manager.DroneGameSuccess();
            } else {
                manager.DroneGameFailure();
            }
            return;
        }

        Vector3 pos = arrow.localPosition;
        // Speed grows with difficulty: speed 1, factor 0.1 and difficulty 5 give 1.5 units per
        // second.
        pos.y += (speed + difficultyFactor * manager.GetDifficulty()) * Time.deltaTime * (dir ? 1 : -1);

        // Bounce by reversing direction and clamping back inside the range.
        if (Mathf.Abs(pos.y) > 1) {
            dir = !dir;
            pos.y = Mathf.Clamp(pos.y, -1, 1);
        }

        arrow.localPosition = pos;
        
    }
}
