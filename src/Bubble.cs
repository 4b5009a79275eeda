using UnityEngine;

public class Bubble : MonoBehaviour
{
    [SerializeField] private int powerTier;
    [SerializeField] private float burstDelay;

    private BubbleManager bubbleManager;
    private int index;
    private float speed;
    private float lateralSpeed;
    // Once burst the bubble is out of the manager's list, so its index no longer matches it.
    private bool burst;

    public void SetBubbleManager(BubbleManager manager)
    {
        bubbleManager = manager;
    }

    public void SetIndex(int bubbleIndex)
    {
        index = bubbleIndex;
    }

    public void SetSpeed(float bubbleSpeed)
    {
        speed = bubbleSpeed;
    }

    public void SetAdditionnalLateralSpeed(float additionnalLateralSpeed)
    {
        lateralSpeed = additionnalLateralSpeed;
    }

    void Update()
    {
        if (burst) return;
        float deltaTime = Time.deltaTime;
        transform.position = new Vector3(transform.position.x + deltaTime * lateralSpeed, transform.position.y - deltaTime * speed, 0);
        // Put back above the view once half a viewport below the bottom edge.
        if (Camera.main.WorldToViewportPoint(transform.position).y < -0.5f)
        {
            bubbleManager.RecycleBubble(index);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (burst) return;
        Bullet bullet = collision.gameObject.GetComponent<Bullet>();
        if (bullet != null)
        {
            // The item is spawned first, since destroying removes the bubble from the list.
            bubbleManager.TrySpawnPowerItemAtBubblePosition(bullet.GetPower(), index);
            bubbleManager.DestroyBubble(index, burstDelay);
            bullet.NotifyBubbleCollision();
        }
        else if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<PlayerDamage>().NotifyBubbleCollision(powerTier);
            bubbleManager.DestroyBubble(index, burstDelay);
        }
    }

    public void Burst()
    {
        burst = true;
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetBool("burst", true);
        }
    }
}
