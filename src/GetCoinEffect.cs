/*
 * Plays a coin-burst effect that flies toward a target. Create instantiates the effect under a
 * parent and stores the coin asset path. StartShow saves the target and event, then loads that
 * asset asynchronously. Show then spawns a random number of coins at random offsets, one per
 * Interval. After CoinStayTime it launches each coin toward the target with its own Countdown,
 * fires FlyEvent once, and destroys the whole effect after a fixed wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetCoinEffect : GeneralObj
{
    [Header("金幣最大數量")]
    public int MaxNum = 10;

    [Header("金幣最小數量")]
    public int MinNum = 5;

    [Header("隨機飛行速度最大值")]
    public int SpeedMax = 500;

    [Header("隨機飛行速度最小值")]
    public int SpeedMin = 400;

    [Header("隨機範圍最大值")]
    public Vector3 RangeMax;

    [Header("隨機範圍最小值")]
    public Vector3 RangeMin;

    [Header("金幣生成間隔")]
    public float Interval = .05f;

    [Header("金幣停留時間")]
    public float CoinStayTime;


    [HideInInspector]
    public Transform FlyTarget;

    public System.Action FlyEvent;

    string CoinPath;

    //初始化
    public static GetCoinEffect Create(string CoinPath,Transform parent)
    {
        GetCoinEffect Obj = GeneralObj.CreateObj<GetCoinEffect>(parent, "ResGUI/Unit/GetCoinEffect");
        Obj.transform.localPosition = Vector3.zero;
        Obj.transform.localEulerAngles = Vector3.zero;
        Obj.transform.localScale = Vector3.one;
        Obj.CoinPath = CoinPath;
        Obj.ObjShow(true);
        return Obj;
    }

    //開始播放
    public void StartShow(Transform Target,System.Action Event = null)
    {
        FlyEvent = Event;
        FlyTarget = Target;

        ResourcesLoadManager.LoadAsync(CoinPath, delegate (Object Obj)
        {
            // Unity's overloaded bool check is false once this component is destroyed, so a load
            // that finishes after the effect is gone starts no coroutine.
            if (!this)
            {
                return;
            }

            StartCoroutine(Show(Obj));
        });
    }

    IEnumerator Show(Object Obj)
    {
        int Num = BT.Utility.GetRandomInt(MinNum, MaxNum);
        GameObject CoinResources = (Obj as GameObject);

        GameObject Target = new GameObject();
        Target.transform.parent = transform;
        Target.transform.position = FlyTarget.position;

        System.Collections.Generic.List<Transform> CoinCol = new System.Collections.Generic.List<Transform>();

        for (int i = 0; i < Num; i++)
        {
            GameObject Coin = Instantiate(CoinResources, transform);
            // Only x and y of the range are used, so every coin keeps the effect's z.
            Coin.transform.position = transform.position + new Vector3(Random.Range(RangeMin.x, RangeMax.x), Random.Range(RangeMin.y, RangeMax.y));
            CoinCol.Add(Coin.transform);

            yield return new WaitForSeconds(Interval);
        }

        yield return new WaitForSeconds(CoinStayTime);

        foreach (Transform Tween in CoinCol)
        {
            float Speed = BT.Utility.GetRandomFloat(SpeedMin, SpeedMax);

            Vector3 from = Tween.transform.localPosition;
            Vector3 to = Target.transform.localPosition;
            // Copying z keeps both the distance and the movement in the XY plane.
            to.z = from.z;

            float Dis = Vector3.Distance(from, to);


            // Converts travel seconds to units of 1/10,000,000 s. For example, a distance of 200
            // at speed 400 is 0.5 s, which gives 5,000,000.
            long Ticks = (long)(Dis / Speed * 10000000f);
            Countdown.Set(this.gameObject, Ticks, () => {
                if(FlyEvent != null)
                {
                    FlyEvent();
                    // Clearing the event after its first call means only the first coin to finish
                    // triggers it.
                    FlyEvent = null;
                }

                Destroy(Tween.gameObject);
            }, (countdown) => {
                // Lerp goes from to toward from, so a ratio of 1 puts the coin at its start and 0
                // at the target. A ratio of 0.25 puts it three quarters of the way to the target.
                float Fx = TalvoviaTool.Lerp(0, 1, (float)countdown.m_lRTime / Ticks);
                Tween.transform.localPosition = Vector3.Lerp(to, from, Fx);
            }, false);

            // Waiting one frame between launches staggers the coins' departures.
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(10);
        DestroySelf();
    }
}
