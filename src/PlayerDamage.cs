using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerDamage : MonoBehaviour
{
    private PlayerShoot playerShoot;

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        playerShoot = GetComponent<PlayerShoot>();
    }

    /// <summary>
    /// A hit with ammo costs the whole stock; only a hit with an empty stock kills.
    /// </summary>
    public void NotifyBubbleCollision(int bubblePowerTier)
    {
        if (playerShoot != null)
        {
            if (playerShoot.IsBulletStockEmpty())
            {
                PlayerDies(bubblePowerTier);
            }
            else
            {
                playerShoot.EmptyBulletStock();
            }
        }
    }

    private void PlayerDies(int bubblePowerTier)
    {
        Animator playerAnimator = GetComponent<Animator>();
        if (playerAnimator != null)
        {
            playerAnimator.SetBool("death", true);
            playerAnimator.SetInteger("killerBubblePowerTier", bubblePowerTier);
            // The reload is scheduled only when an Animator exists; without one the player dies
            // and the level does not restart here.
            Invoke("ReloadLevel", 3.5f);
        }

        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            // Sleep stops the body; the controller is disabled so its velocity writes can't wake it.
            rb.Sleep();
            GetComponent<PlayerController>().enabled = false;
        }

        playerShoot.NotifyDeath();
    }

    private void ReloadLevel()
    {
        SceneManager.LoadSceneAsync(1);
    }
}
