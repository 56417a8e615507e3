/*
 * Runs a callback once, in this component's next Update after Finish is called, then removes the
 * component. SetTimeOut stores only its first value.
 */
using UnityEngine;

public class CallBackManager : MonoBehaviour
{
    private System.Action CallBack;
    private bool IsFinish = false;

    protected bool IsTimeOut = false;
    protected float TimeOut = -1;

    public float SetTimeOut{
        set
        {
            if(IsTimeOut == false)
            {
                TimeOut = value;
                IsTimeOut = true;
            }   
        }
    }

    public void Finish(System.Action callBack)
    {
        CallBack = () => { callBack(); };
        IsFinish = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsFinish)
        {
            CallBack();
            // Destroy(this) removes only this component, not its GameObject, so the callback runs
            // a single time.
            Destroy(this);
        }
    }
}
