using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public void startGame()
    {
        SceneManager.LoadSceneAsync(1);
    }

    public void quitGame()
    {
        Application.Quit();
    }

    void Update()
    {
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }

        // Holding the key re-issues the load on every frame while it is down.
        if (Input.GetKey("enter"))
        {
            SceneManager.LoadSceneAsync(1);
        }
    }
}
