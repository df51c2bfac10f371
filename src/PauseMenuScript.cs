/*
 * Pause menu buttons: Continue finds the GameManager to restore time scale and hide the menu; Quit
 * exits, or on WebGL only leaves fullscreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenuScript : MonoBehaviour
{
    public void ContinueGame()
    {
        FindObjectOfType<GameManager>().ContinueGame();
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
