/*
 * Alternates the renderer's main texture in a coroutine: wait firstDelay, show firstTexture, wait
 * secondDelay, show secondTexture, repeat.
 */
using UnityEngine;
using System.Collections;

public class TextureAni : MonoBehaviour
{
    public Texture2D firstTexture;
    public Texture2D secondTexture;
    public bool changeTextures = true;

    [Space(10)]
    public float firstDelay = 0.5f;
    [Space(10)]
    public float secondDelay = 0.5f;

    void Start()
    {
        StartCoroutine(change());
    }

    IEnumerator change()
    {
        // changeTextures is checked only at the top of each cycle, so clearing it lets the current
        // cycle finish.
        while (changeTextures)
        {
            yield return new WaitForSeconds(firstDelay);
            GetComponent<Renderer>().material.mainTexture = firstTexture;
            yield return new WaitForSeconds(secondDelay);
            GetComponent<Renderer>().material.mainTexture = secondTexture;
        }
    }
}
