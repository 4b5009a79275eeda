/*
 * Adds scrollSpeed per second to the main texture's vertical offset, so the background appears to
 * scroll continuously.
 */
using UnityEngine;

public class RollingBackground : MonoBehaviour
{
    [SerializeField, Range(0f, 1f)] private float scrollSpeed ;

    private MeshRenderer mr;
    private float offset;

    private void Awake()
    {
        mr = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        offset += (Time.deltaTime * scrollSpeed);
        mr.material.SetTextureOffset("_MainTex", Vector2.up * offset);
    }
}
