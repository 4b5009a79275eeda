/*
 * Spawns four obstacle kinds on independent random timers. For each kind, Update clears a flag and
 * schedules one delayed spawn with Invoke. The spawn method sets the flag again, so each kind has
 * at most one pending spawn, and the next wait begins only after the previous obstacle appears.
 * Pico obstacles get a random integer scale, and rocks get a uniform random scale.
 */
using UnityEngine;

public class ObstacleManager : MonoBehaviour
{
    [SerializeField] private GameObject barbelePrefab;
    [SerializeField] private int barbeleMinDelay;
    [SerializeField] private int barbeleMaxDelay;

    [SerializeField] private GameObject picoPrefab;
    [SerializeField] private int picoMinDelay;
    [SerializeField] private int picoMaxDelay;

    [SerializeField] private GameObject sablePrefab;
    [SerializeField] private int sableMinDelay;
    [SerializeField] private int sableMaxDelay;

    [SerializeField] private GameObject rockPrefab;
    [SerializeField] private int rockMinDelay;
    [SerializeField] private int rockMaxDelay;

    bool canSpawnBarbele = true;
    bool canSpawnPico = true;
    bool canSpawnsable = true;
    bool canSpawnrock = true;

    void Update()
    {
        if (canSpawnBarbele)
        {
            canSpawnBarbele = false;
            // Random.Range with int arguments excludes the maximum, so delays are whole seconds
            // from min to max minus one; 2 and 5 give 2, 3 or 4. When min equals max, the delay is
            // min.
            Invoke("AddBarbeleObstable", Random.Range(barbeleMinDelay, barbeleMaxDelay));
        }    
        if (canSpawnPico)
        {
            canSpawnPico = false;
            Invoke("AddPicoObstable", Random.Range(picoMinDelay, picoMaxDelay));
        }
        if (canSpawnsable)
        {
            canSpawnsable = false;
            Invoke("AddSableObstable", Random.Range(sableMinDelay, sableMaxDelay));
        }
        if (canSpawnrock)
        {
            canSpawnrock = false;
            Invoke("AddRockObstable", Random.Range(rockMinDelay, rockMaxDelay));
        }
    }
    private void AddBarbeleObstable()
    {
        // The integer range gives x from -5 to 4; obstacles appear at y 10 with the manager's
        // rotation.
        Vector3 spawnPosition = new Vector3(Random.Range(-5, 5), 10, 0);
        Instantiate(barbelePrefab, spawnPosition, transform.rotation);
        canSpawnBarbele = true;
    }

    private void AddPicoObstable()
    {
        Vector3 spawnPosition = new Vector3(Random.Range(-5, 5),10, 0);
        GameObject obstacleClone = Instantiate(picoPrefab, spawnPosition, transform.rotation);
        // Each axis independently gets an integer scale of 2, 3 or 4.
        obstacleClone.transform.localScale = new Vector2(Random.Range(2, 5), Random.Range(2, 5));
        canSpawnPico = true;
    }

    private void AddSableObstable()
    {
        Vector3 spawnPosition = new Vector3(Random.Range(-5, 5), 10, 0);
        Instantiate(sablePrefab, spawnPosition, transform.rotation);
        canSpawnsable = true;
    }

    private void AddRockObstable()
    {
        Vector3 spawnPosition = new Vector3(Random.Range(-5, 5), 10, 0);
        GameObject obstacleClone = Instantiate(rockPrefab, spawnPosition, transform.rotation);
        // The float range includes both ends, 0.5 to 1.01, and one value on both axes keeps the
        // rock's proportions.
        float scale = Random.Range(0.5f, 1.01f);
        obstacleClone.transform.localScale = new Vector2(scale, scale);
        canSpawnrock = true;
    }
}
