/*
 * Fires bullets on player input while the player is alive and has ammo, feeding the Animator the
 * shot type and remaining stock every frame. shootType indexes both the prefab and speed arrays,
 * so a pickup changes both together. Each shot uses one unit of stock and notifies the HUD if one
 * was found by tag in Start. Type 1 adds two diagonal spray bullets per shot.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerShoot : MonoBehaviour
{
    [Header("Bullets")]
    [SerializeField]
    public int shootType;
    [SerializeField]
    private GameObject[] bulletPrefabList;
    [SerializeField]
    private float[] bulletSpeedList;
    private Transform startBullet;
    private int bulletStock;
    private Animator animator;
    private HUD hud;
    private bool dead;

    private void Awake()
    {
        // The spawn point is the first child, so the object needs at least one child.
        startBullet = transform.GetChild(0);
        animator = GetComponent<Animator>();
        // The HUD is still null during Awake, so this reset does not clear it.
        EmptyBulletStock();
    }

    private void Start()
    {
        GameObject hudObject = GameObject.FindGameObjectWithTag("HUD");
        if (hudObject != null)
        {
            hud = hudObject.GetComponent<HUD>();
        }
        dead = false;
    }

    private void UpdateAnimator()
    {
        animator.SetInteger("shootType", shootType);
        animator.SetInteger("bulletStock", bulletStock);
    }

    private void Update()
    {
        UpdateAnimator();
    }

    private void FireBullet()
    {
        GameObject bullet = Instantiate(bulletPrefabList[shootType],
            startBullet.position, transform.rotation);
        Rigidbody2D rbBullet = bullet.GetComponent<Rigidbody2D>();
        rbBullet.linearVelocity = bulletSpeedList[shootType] * transform.up;
        if (shootType == 1)
        {
            FireSprayRight();
            FireSprayLeft();
        }
        // A spray shot fires three bullets but uses only one unit of stock.
        bulletStock--;
        if (hud != null)
        {
            hud.NotifyAmmoUsed();
        }
    }

    private void FireSprayRight()
    {
        FireSpray(1);
    }

    private void FireSprayLeft()
    {
        FireSpray(-1);
    }

    /// <summary>
    /// The velocity is not normalized and ignores the player's rotation: with speed 10 and side 1,
    /// velocity is (10, 10) at about 14.1 along world up-right.
    /// </summary>
    private void FireSpray(int side)
    {
        GameObject bullet = Instantiate(bulletPrefabList[shootType],
            startBullet.position, Quaternion.Euler(0.0f, 0.0f, side * -45.0f));
        Rigidbody2D rbBullet = bullet.GetComponent<Rigidbody2D>();
        rbBullet.linearVelocity = bulletSpeedList[shootType] * new Vector2(side, 1.0f);
    }

    public void Fire(InputAction.CallbackContext context)
    {
        // Checking performed means one shot per press, not one per input phase.
        if (context.performed && !dead && bulletStock > 0)
        {
            FireBullet();
        }
    }

    public void EmptyBulletStock()
    {
        shootType = 0;
        bulletStock = 0;
        if (hud != null)
        {
            hud.Clear();
        }
    }

    /// <summary>
    /// This replaces the current type and stock rather than adding to them.
    /// </summary>
    public void PickupPowerItem(int type, int ammo)
    {
        shootType = type;
        bulletStock = ammo;
    }

    public bool IsBulletStockEmpty()
    {
        return bulletStock <= 0;
    }

    public void NotifyDeath()
    {
        dead = true;
    }

    public bool IsDead()
    {
        return dead;
    }
}
