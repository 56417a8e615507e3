/*
 * Scrolls the main texture of this object's LineRenderer material every frame: the offset grows by
 * OffsetAmount per second and is applied negated, on x only.
 */
using UnityEngine;

public class AnimatedMaterial : MonoBehaviour
{
    public LineRenderer MaterialToAnimate;

    public int TileAmount = 3;

    public float OffsetAmount = 3f;

    private float Offset;

    void Start()
    {
        MaterialToAnimate = GetComponent<LineRenderer>();
    }

    void Update()
    {
        // OffsetAmount is the scroll per second.
        Offset += OffsetAmount * Time.deltaTime;

        MaterialToAnimate.material.SetTextureOffset("_MainTex", new Vector2(-Offset, 0));

    }
}
