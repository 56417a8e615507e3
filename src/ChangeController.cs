/*
 * On start, puts the one RuntimeAnimatorController into every Animator listed in AnimatorCol.
 */
using UnityEngine;

public class ChangeController : MonoBehaviour
{
    public Animator[] AnimatorCol;
    public RuntimeAnimatorController RuntimeAnimatorController;

    void Start()
    {

        foreach (var varAnimator in AnimatorCol)
        {
            varAnimator.runtimeAnimatorController = RuntimeAnimatorController;
        }

    }

}
