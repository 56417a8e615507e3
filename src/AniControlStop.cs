/*
 * On start, jumps the named Animator state on layer 0 straight to its end, at normalized time 1.
 */
using UnityEngine;

public class AniControlStop : MonoBehaviour
{
    public string aniString;

    // Use this for initialization
    void Start()
    {

        var stateHash = Animator.StringToHash(aniString);
        gameObject.GetComponent<Animator>().Play(stateHash, 0, 1);
    }
}
