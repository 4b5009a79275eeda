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

        // Return or the keypad's Enter starts the game once, on the frame the key goes down.
        if (Input.GetKeyDown("return") || Input.GetKeyDown("enter"))
        {
            SceneManager.LoadSceneAsync(1);
        }
    }
}
