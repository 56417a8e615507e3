using UnityEngine;
using UnityEngine.UI;
public class FullScreenCamera : MonoBehaviour
{
    public Camera camera;

    void Start()
    {

        GameMainObj.text =Screen.height+" "+ Screen.width;

        // Orthographic size is half the view height, giving one world unit per pixel. Integer
        // division makes 1081 into 540.
        camera.orthographicSize = Screen.height / 2;
    }

    // Update is called once per frame
    void Update()
    { 
    }
}
