using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{

  

    // Player move
    [Header("Move")]
    [SerializeField] private float xMoveSpeed = 4.0f;
    [SerializeField] private float yMoveSpeed = 4.0f;

    // Move input const direction
    private float xMove;
    private float yMove;

    // Player rigidbody
    private Rigidbody2D rb;

    // Audio Manager
    private AudioManager audioManager;

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // FixedUpdate is called every fixed frame-rate frame (if MonoBehaviour is enabled)
    private void FixedUpdate() // deltaTime = fixedDeltatTime
    {
        // Move
        rb.linearVelocity = new Vector2(xMove * xMoveSpeed, yMove * yMoveSpeed);
    }

    // Initialize move input and direction of player
    public void Move(InputAction.CallbackContext context)
    {
        // Reads the 2D value of the action, so stick or key directions map to horizontal and
        // vertical speed.
        xMove = context.ReadValue<Vector2>().x;
        yMove = context.ReadValue<Vector2>().y;
    }

    // Update is called every frame (if MonoBehaviour is enabled)
    private void Update()
    {
        RespawnOutOfCam();
    }

    // Hard reset when player go outside the Viewframe
    private void RespawnOutOfCam()
    {
        // Falling half a viewport below the screen reloads scene 1 once and restarts play.
        if (Camera.main.WorldToViewportPoint(transform.position).y < -0.5f)
        {
            SceneManager.LoadSceneAsync(1);
            enabled = false;
        }
    }
}
