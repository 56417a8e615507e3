/*
 * Sizes an image to the screen's aspect ratio. Start reads the current resolution into Proportion,
 * and Resize then sets the rect's height to ImageSize.y and its width to that height times the
 * ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageResize : MonoBehaviour
{
    public Image image;
    //當前螢幕寬高
    public Vector2 ScreenSize;
    //圖片長寬
    public Vector2 ImageSize;

    public Vector2 Offset;

    public float Proportion;

    private float wProportion;
    private float hProportion;

    RectTransform ImageRT;

    void Awake()
    {

    }

    private void Start()
    {
        ImageRT = image.rectTransform;

        Resolution resolution = Screen.currentResolution;
        Proportion = (float)resolution.width / resolution.height;

        // The guards skip the divisions when a screen size is zero.
        if (ScreenSize.x > 0)
            wProportion = ImageSize.x / ScreenSize.x;
        if (ScreenSize.y > 0)
            hProportion = ImageSize.y / ScreenSize.y;
        Resize();
    }

    private void Resize()
    {
        // On a 1080×1920 screen, Proportion is 0.5625, so an ImageSize.y of 1920 gives a width of
        // 1080.
        ImageRT.sizeDelta = new Vector2(ImageSize.y * Proportion, ImageSize.y);
    }
}
