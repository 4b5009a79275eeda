/*
 * Destroys the bullet once its viewport position leaves the 0 to 1 range on either axis, or when a
 * bubble collision is reported; its power is exposed through GetPower.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float power;

    public float GetPower()
    {
        return power;
    }

    void Update()
    {
        EndOfLife();
    }

    private void EndOfLife()
    {
        Vector3 position = Camera.main.WorldToViewportPoint(transform.position);
        if (position.y < 0.0f || position.y > 1.0f || position.x < 0.0f || position.x > 1.0f)
        {
            Destroy(gameObject);
        }
    }

    public void NotifyBubbleCollision()
    {
        Destroy(gameObject);
    }
}
