/*
 * On start, gives all six cloud objects one material: cloudMatGrey when cloudType is exactly
 * "Grey", cloudMatWhite when it is exactly "White". Any other value leaves their materials
 * untouched.
 */
using UnityEngine;

public class GreyCloud : MonoBehaviour
{
    public GameObject cloud1;
    public GameObject cloud2;
    public GameObject cloud3;
    public GameObject cloud4;
    public GameObject cloud5;
    public GameObject cloud6;

    public Material cloudMatGrey;
    public Material cloudMatWhite;

    public string cloudType;

    // Use this for initialization
    void Start()
    {
        // The string comparison is ordinal and case-sensitive, so "grey" or "Grey " matches
        // neither branch.
        if (cloudType == "Grey")
        {
            // An unassigned cloud field, or a cloud without a Renderer, throws here and skips
            // every assignment after it.
            cloud1.gameObject.GetComponent<Renderer>().material = cloudMatGrey;
            cloud2.gameObject.GetComponent<Renderer>().material = cloudMatGrey;
            cloud3.gameObject.GetComponent<Renderer>().material = cloudMatGrey;
            cloud4.gameObject.GetComponent<Renderer>().material = cloudMatGrey;
            cloud5.gameObject.GetComponent<Renderer>().material = cloudMatGrey;
            cloud6.gameObject.GetComponent<Renderer>().material = cloudMatGrey;
        }
        else if (cloudType == "White")
        {
            cloud1.gameObject.GetComponent<Renderer>().material = cloudMatWhite;
            cloud2.gameObject.GetComponent<Renderer>().material = cloudMatWhite;
            cloud3.gameObject.GetComponent<Renderer>().material = cloudMatWhite;
            cloud4.gameObject.GetComponent<Renderer>().material = cloudMatWhite;
            cloud5.gameObject.GetComponent<Renderer>().material = cloudMatWhite;
            cloud6.gameObject.GetComponent<Renderer>().material = cloudMatWhite;
        }
    }

}
