/*
 * Moves the obstacle down by moveSpeed units per second and destroys it once it is half a viewport
 * height below the screen's bottom edge.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [SerializeField] private float moveSpeed;

    private float offset;

    private void Update()
    { 
        offset = Time.deltaTime * moveSpeed;
        transform.position = new Vector3(transform.position.x, transform.position.y - offset, 0);
        EndOfLife();
    }

    private void EndOfLife()
    {
        if (Camera.main.WorldToViewportPoint(transform.position).y < -0.5f)
        {
            Destroy(gameObject);
        }
    }
}
