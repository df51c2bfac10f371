using UnityEngine;

/// <summary>
/// No behaviour. GameManager toggles the pause panel.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
