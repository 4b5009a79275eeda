/*
 * After a configurable wait, this object slides downward every frame, and once its y drops below
 * zero it shuts the game down. DisableGame disables the player's controller, shooting and
 * collider, removes its rigidbody, disables the bubble, background and obstacle managers, destroys
 * all bubbles and obstacles, and plays the end animation. One level reload is scheduled 13 seconds
 * later, and Escape loads scene 0 at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour
{
    [SerializeField] private float nbSecondWaitForEnd = 5f; 
    [SerializeField] private float moveSpeed = 4f;
    IEnumerator coroutine;
    private bool endtime;
    private float offset;
    private bool disableDone = false;

    private void Start()
    {
        coroutine = WaitEndGame(nbSecondWaitForEnd);
        StartCoroutine(coroutine);
    }
    public IEnumerator WaitEndGame(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        endtime = true;
    }

    void Update()
    {
        // Below zero the object stops moving, but DisableGame runs again on every frame it stays
        // there; disableDone keeps the reload from being scheduled more than once.
        if (transform.position.y < 0)
        {
            endtime = false;
            DisableGame();
        }
        if (endtime == true)
        {
            // Distance scales with frame time; 4 units per second at a 0.02-second frame moves
            // 0.08 units.
            offset = Time.deltaTime * moveSpeed;
            transform.position = new Vector3(transform.position.x, transform.position.y - offset, 0);
        }
        if (Input.GetKeyDown("escape"))
        {
            SceneManager.LoadSceneAsync(0);
        }
    }

    private void DisableGame()
    {
        // Désactive le joueur
        GameObject player = GameObject.Find("Player");
        player.GetComponent<PlayerController>().enabled = false;
        player.GetComponent<PlayerShoot>().enabled = false;
        player.GetComponent<BoxCollider2D>().enabled = false;
        // Destroying the Rigidbody2D keeps physics from moving the player during the end
        // animation.
        Destroy(player.GetComponent<Rigidbody2D>());

        // Désactive les bubles
        GameObject bubbleManager = GameObject.Find("BubbleManager");
        bubbleManager.GetComponent<BubbleManager>().enabled = false;
        foreach (GameObject bubble in GameObject.FindGameObjectsWithTag("Bubble"))
        {
            Destroy(bubble);
        }

        // Désactive le background
        GameObject background = GameObject.Find("Background");
        background.GetComponent<RollingBackground>().enabled = false;

        //Désactive les obstacles
        GameObject obstacleManager = GameObject.Find("ObstacleManager");
        obstacleManager.GetComponent<ObstacleManager>().enabled = false;
        foreach (GameObject obstacle in GameObject.FindGameObjectsWithTag("Obstacle"))
        {
            Destroy(obstacle);
        }
        // Joue l'animation de fin de jeu
        Animator playerAnimator = player.GetComponent<Animator>();
        playerAnimator.SetInteger("bulletStock", 0);
        playerAnimator.SetBool("end", true);

        if (!disableDone)
        {
            disableDone = true;
            Invoke("ReloadLevel", 13f);
        }
    }

    private void ReloadLevel()
    {
        SceneManager.LoadSceneAsync(0);
    }
}
