/*
 * Main menu button handlers: load the next scene in build order to play, quit, play a click sound,
 * and clear the four tutorial flags so tutorial texts show again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{

    public AudioSource menuSound;

    public void PlayGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void QuitGame()
    {
        Debug.Log("GameQuit");
        Application.Quit();
    }

    public void PlaySound()
    {
        menuSound.Play();
    }

    public void ResetTutorial() 
    {
        PlayerPrefs.DeleteKey("playerTut");
        PlayerPrefs.DeleteKey("droneTut");
        PlayerPrefs.DeleteKey("sliderTut");
        PlayerPrefs.DeleteKey("fuseTut");
    }
}
