/*
 * Menu button handlers that load scene 1 in the background or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIScene : MonoBehaviour
{

    public void StartGame()
    {
        SceneManager.LoadSceneAsync(1);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
