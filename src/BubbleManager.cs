/*
 * Spawns falling bubbles above the camera view at random intervals and keeps them in a list where
 * each bubble's position is its index. Each Bubble gets this manager and its index, so
 * DestroyBubble renumbers the later bubbles before the list shrinks. A power value passed in picks
 * one of three power item tiers. A tier C item is also dropped whenever the player's bullet stock
 * is empty and no PowerItem with shoot type 0 is present.
 */
using UnityEngine;

public class BubbleManager : MonoBehaviour
{
    private float clock;
    private float nextSpawnTime;

    [SerializeField] private GameObject bubblePrefab;
    [SerializeField] private int maxBubbles = 20;
    [SerializeField] private float maxSpawnTime = 2;
    [SerializeField] private float bubbleBaseSpeed = 1;
    [SerializeField] private float bubbleSpeedVariation = 2;
    [SerializeField] private float maxBubbleLateralSpeed = 0.5f;
    [SerializeField] private float viewportWidthSpawnRatioBubbles = 1.0f;
    [SerializeField] private float viewportWidthSpawnRatioWatermelon = 0.75f;

    [SerializeField] private GameObject powerItemTierA;
    [SerializeField] private float powerItemTierASpawnProbability = 1;

    [SerializeField] private GameObject powerItemTierB;
    [SerializeField] private float powerItemTierBSpawnProbability = 1;

    [SerializeField] private GameObject powerItemTierC;
    [SerializeField] private float powerItemTierCSpawnProbability = 0;

    private System.Collections.ArrayList spawnedBubbles;

    // Initialization
    void Start()
    {
        clock = 0.0f;
        spawnedBubbles = new System.Collections.ArrayList();
        // The first wait is a random fraction of maxSpawnTime; for example 2 * 0.4 gives 0.8
        // seconds.
        nextSpawnTime = maxSpawnTime * Random.value;
    }

    void Update()
    {
        clock += Time.deltaTime;
        // The clock resets after every attempt, even when TrySpawnBubble declines at the cap, so a
        // fresh random wait always follows.
        if (clock > nextSpawnTime)
        {
            TrySpawnBubble();
            clock = 0.0f;
            nextSpawnTime = maxSpawnTime * Random.value;
        }
        // This check runs every frame, so a tier C item appears as soon as the player runs dry and
        // no low-tier item is on screen.
        SpawnLowTierPowerItemIfRequired();
    }

    public void SpawnLowTierPowerItemIfRequired()
    {
        PlayerShoot player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerShoot>();
        if (player != null && player.IsBulletStockEmpty() && CanSpawnLowTierPowerItem())
        {
            // The item uses the narrower ratio, so by default it lands within 75% of the
            // half-width.
            Vector2 frustumSpawnPosition = GetRandomBubbleSpawnPosition(viewportWidthSpawnRatioWatermelon);
            Instantiate(powerItemTierC, frustumSpawnPosition, Quaternion.identity);
        }
    }

    // "PRIVATE" SECTION //

    // Spawn a bubble (if necessary)
    private void TrySpawnBubble()
    {
        // The count taken before adding becomes the new bubble's index; with bubbles at 0 to 2,
        // the new one gets 3.
        int nbSpawnedBubbles = spawnedBubbles.Count;
        if (nbSpawnedBubbles >= maxBubbles) return;
        // Spawn new bubble
        Vector2 frustumSpawnPosition = GetRandomBubbleSpawnPosition(viewportWidthSpawnRatioBubbles);
        GameObject bubbleClone = Instantiate(bubblePrefab, frustumSpawnPosition, Quaternion.identity);
        spawnedBubbles.Add(bubbleClone);
        Bubble bubbleScript = bubbleClone.GetComponent<Bubble>();
        // The index must equal the list position, because RecycleBubble, DestroyBubble and
        // TrySpawnPowerItemAtBubblePosition look bubbles up by it.
        bubbleScript.SetBubbleManager(this);
        bubbleScript.SetIndex(nbSpawnedBubbles);
        bubbleScript.SetSpeed(GetRandomBubbleSpeed());
        bubbleScript.SetAdditionnalLateralSpeed(GetRandomBubbleLateralSpeed());
    }

    // Get a random spawn position above the visible area
    private Vector2 GetRandomBubbleSpawnPosition(float viewportWidthSpawnRatio)
    {
        Vector2 randomSpawnPosition;

        // Get vertical and horizontal dimensions of the camera frustum plane
        float aspectRatio = (float)Screen.width / Screen.height;
        float cameraFrustumHeight = Camera.main.orthographicSize;
        float cameraFrustumWidth = cameraFrustumHeight * aspectRatio;

        // Random horizontal position within a ratio of the frustum width
        randomSpawnPosition.x = cameraFrustumWidth * viewportWidthSpawnRatio * Random.Range(-1.0f, 1.0f);

        // Bubbles are spawned between 1.5 and 2 frustum half-heights on Y
        randomSpawnPosition.y = cameraFrustumHeight * (1.5f + 0.5f * Random.value);

        return randomSpawnPosition;
    }

    private bool CanSpawnLowTierPowerItem()
    {
        // Any PowerItem-tagged object whose FireItem has shoot type 0 blocks a new low-tier drop,
        // so a second one does not stack while it falls.
        GameObject[] powerItems = GameObject.FindGameObjectsWithTag("PowerItem");
        foreach (GameObject powerItem in powerItems)
        {
            FireItem fireItemScript = powerItem.GetComponent<FireItem>();
            if (fireItemScript != null && 0 == fireItemScript.GetShootType()) return false;
        }
        return true;
    }

    // Get a random lateral speed
    private float GetRandomBubbleLateralSpeed()
    {
        // The result lies between minus and plus maxBubbleLateralSpeed, so bubbles drift either
        // way.
        return Random.Range(-1.0f, 1.0f) * maxBubbleLateralSpeed;
    }

    // Get a random speed value
    private float GetRandomBubbleSpeed()
    {
        // With the defaults, speed lies between 1 and 3.
        return bubbleBaseSpeed + bubbleSpeedVariation * Random.value;
    }

    // Recycle a bubble that reach the viewport bottom limit
    public void RecycleBubble(int bubbleIndex)
    {
        // A recycled bubble keeps its list slot and index and is only moved back above the view.
        Vector2 spawnPosition = GetRandomBubbleSpawnPosition(viewportWidthSpawnRatioBubbles);
        GameObject bubble = (GameObject)spawnedBubbles[bubbleIndex];
        bubble.transform.position = spawnPosition;
    }

    public void DestroyBubble(int bubbleIndex, float delay)
    {
        GameObject bubble = (GameObject)spawnedBubbles[bubbleIndex];
        // Renumbering must happen before RemoveAt. Removing index 2 of 5 sets the bubbles at 3 and
        // 4 to 2 and 3, which matches their slots after removal.
        ShiftBubbleIndicesAfterIndex(bubbleIndex);
        spawnedBubbles.RemoveAt(bubbleIndex);
        // Burst runs at once while Destroy is deferred by the delay, which leaves time for the
        // burst to show.
        bubble.GetComponent<Bubble>().Burst();
        Destroy(bubble, delay);
    }

    public void TrySpawnPowerItemAtBubblePosition(float power, int bubbleIndex)
    {
        GameObject powerItemPrefab;
        float powerItemSpawnProbability;

        // Power above 5 picks tier A, above 3 up to 5 picks tier B, and anything else picks tier
        // C; power 4 gives tier B.
        if (power > 5.0f)
        {
            powerItemPrefab = powerItemTierA;
            powerItemSpawnProbability = powerItemTierASpawnProbability;
        }
        else if (power > 3.0f)
        {
            powerItemPrefab = powerItemTierB;
            powerItemSpawnProbability = powerItemTierBSpawnProbability;
        }
        else
        {
            powerItemPrefab = powerItemTierC;
            powerItemSpawnProbability = powerItemTierCSpawnProbability;
        }

        // A probability of 0 never spawns, and 1 spawns on nearly every call.
        if (Random.value < powerItemSpawnProbability)
        {
            // Call this before DestroyBubble for the same index, since removal shifts the list
            // entries.
            Vector3 spawnPosition = ((GameObject)spawnedBubbles[bubbleIndex]).transform.position;
            Instantiate(powerItemPrefab, spawnPosition, Quaternion.identity);
        }
    }

    private void ShiftBubbleIndicesAfterIndex(int bubbleIndex)
    {
        // Only bubbles after the removed one change index; earlier ones keep theirs.
        for (int i = (bubbleIndex + 1); i < spawnedBubbles.Count; i++)
        {
            GameObject bubble = (GameObject)spawnedBubbles[i];
            Bubble script = bubble.GetComponent<Bubble>();
            script.SetIndex(i - 1);
        }
    }
}
