/*
 * In-game HUD that shows the score as how far below the origin the player is. On the player's
 * death it shows the death screen and saves any new high score to PlayerPrefs. Once the death
 * screen is up, R reloads the current scene; BackToMenu loads the scene before this one in build
 * order.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GUIScript : MonoBehaviour
{
    public int score;
    public int highscore;

    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI highscoreText;
    public PlayerController player;
    public GameObject deathscreen;
    public GameObject deathbackground;

    public void Start()
    {
        highscore = PlayerPrefs.GetInt("highscore", 0);
        highscoreText.text = highscore.ToString();
    }

    public void Update()
    {
        if (!deathscreen.activeSelf) {
            // Score is the negated y truncated toward zero, e.g. y = -57.8 gives 57.
            score = ((int)(-1 * player.transform.position.y));
            scoreText.text = score.ToString();
            
            
            // Runs only once, because HandleDeath activates the death screen and later frames take
            // the else branch.
            if (player.dead)
            {
                HandleDeath();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                RetryGame();
            }
        }
    }


    

    public void HandleDeath()
    {
        deathscreen.SetActive(true);
        deathbackground.SetActive(true);
        if (score > highscore) 
        {
            highscore = score;
            PlayerPrefs.SetInt("highscore", highscore);
            highscoreText.text = score.ToString();
        }
    }
    public void RetryGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    public void BackToMenu()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
    }

    public void QuitGame()
    {
        Debug.Log("GameQuit");

        // handle non-standalone platform menu as needed
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Screen.fullScreen = false;
            return;
        }

        Application.Quit();
    }

}
