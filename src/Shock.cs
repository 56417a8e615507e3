/*
 * Shakes a camera once when the component starts. For Times steps, every S real seconds, it
 * offsets the camera's local position by a random vector within the range. It then restores the
 * original position and removes the component, even when no camera is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shock : GeneralObj
{
    [Header("震動範圍最大值")]
    public Vector3 RangeMax;

    [Header("震動範圍最小值")]
    public Vector3 RangeMin;

    [Header("每N秒震一次")]
    public float S;

    [Header("震動次數")]
    public int Times;

    public Camera TargetCamera;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        if (TargetCamera)
        {
            var TempPos = TargetCamera.transform.localPosition;

            for (int i = 0; i < Times; i++)
            {
                TargetCamera.transform.localPosition = TempPos + new Vector3(Random.Range(RangeMin.x, RangeMax.x), Random.Range(RangeMin.y, RangeMax.y), Random.Range(RangeMin.z, RangeMax.z));
                // Real-time waits ignore Time.timeScale, so the shake still plays while the game
                // is paused or slowed.
                yield return new WaitForSecondsRealtime(S);
            }

            TargetCamera.transform.localPosition = TempPos;
        }

        Destroy(this);
    }
}
