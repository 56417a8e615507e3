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
        // Offset grows per frame, not per second, so scroll speed follows the frame rate.
        Offset += OffsetAmount;

        MaterialToAnimate.material.SetTextureOffset("_MainTex", new Vector2(-Offset, 0));

    }
}
