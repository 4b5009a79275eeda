/*
 * A falling pickup that grants a shoot type and an ammo count. It moves down at moveSpeed and is
 * destroyed half a viewport below the screen. On touching the Player it passes its values to
 * PlayerShoot and redraws the HUD icons if a HUD was found at Start.
 */
using UnityEngine;

public class FireItem : MonoBehaviour
{
    [SerializeField] private int shootType;
    [SerializeField] private float moveSpeed;
    [SerializeField] private int ammo;

    private float offset;
    private HUD hud;

    void Start()
    {
        GameObject hudGO = GameObject.FindGameObjectWithTag("HUD");
        if (hudGO != null)
        {
            hud = hudGO.GetComponent<HUD>();
        }
    }

    void Update()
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

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            PlayerShoot player = collision.gameObject.GetComponent<PlayerShoot>();
            // A dead player gets nothing, but the item is still destroyed on contact.
            if (player != null && !player.IsDead()) 
            {
                player.PickupPowerItem(shootType, ammo);
                if (hud != null)
                {
                    hud.InitAmmoBagContent(shootType, ammo);
                }
            }
            Destroy(gameObject);
        }
    }

    public int GetShootType()
    {
        return shootType;
    }
}
