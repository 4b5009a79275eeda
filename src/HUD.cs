/*
 * Shows the current ammo as a row of sprite icons along the bottom-left of the camera view.
 * InitAmmoBagContent replaces all icons with one per round of the picked-up shoot type, and
 * NotifyAmmoUsed removes the last icon each time a round is spent.
 */
using System.Collections;
using UnityEngine;

public class HUD : MonoBehaviour
{
    [SerializeField] private Sprite[] shootTypeSprites;
    [SerializeField] private GameObject HUDAmmoElementPrefab;

    private System.Collections.ArrayList HUDAmmoElements;

    public void Awake()
    {
        HUDAmmoElements = new System.Collections.ArrayList();
    }

    public void Clear()
    {
        foreach (GameObject go in HUDAmmoElements)
        {
            Destroy(go);
        }
        HUDAmmoElements.Clear();
    }

    public void InitAmmoBagContent(int shootType, int ammo)
    {
        // Awake makes the list before any pickup can arrive; Clear drops the last pickup's icons.
        if (HUDAmmoElements != null)
        {
            Clear();
        }

        if (HUDAmmoElementPrefab != null)
        {
            float aspectRatio = (float)Screen.width / Screen.height;
            float cameraFrustumHeight = Camera.main.orthographicSize;
            float cameraFrustumWidth = cameraFrustumHeight * aspectRatio;

            // This gives world units per screen pixel; size 5 at 1080 pixels gives about 0.00926.
            float pixelSize = (2 * cameraFrustumHeight) / Screen.height;

            // Icons start 0.5 units inside the left edge, and the row sits 0.5 units above the
            // bottom edge.
            float shiftX = -cameraFrustumWidth + 0.5f;
            // Icons are spaced by the sprite texture's pixel width in world units; shootType must
            // be a valid index into shootTypeSprites.
            float shiftStride = shootTypeSprites[shootType].texture.width * pixelSize;

            for (int k = 0; k < ammo; k++)
            {
                Vector2 position = new Vector2(shiftX + k * shiftStride, -cameraFrustumHeight + 0.5f);
                GameObject powerElementOnHUD = Instantiate(HUDAmmoElementPrefab, position, Quaternion.identity);
                SpriteRenderer spriteRenderer = powerElementOnHUD.GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    spriteRenderer.sprite = shootTypeSprites[shootType];
                }
                HUDAmmoElements.Add(powerElementOnHUD);
            }
        }
    }

    public void NotifyAmmoUsed()
    {
        int ammoSize = HUDAmmoElements.Count;
        if (ammoSize > 0)
        {
            // The last icon added is the rightmost, so the row shrinks from the right.
            Destroy((GameObject)HUDAmmoElements[ammoSize - 1]);
            HUDAmmoElements.RemoveAt(ammoSize - 1);
        }
    }
}
