/*
 * Jitters a GameObject for a given time. Set adds the component and records the start local
 * position, end time and range (-10 to 10 by default). Each frame Update adds random x and y
 * offsets to that position. Once the time passes, the callback runs, the start position is
 * restored and the component destroys itself.
 */
using UnityEngine;
using System;

public class Shake : GeneralObj
{
    private Action m_CallBack;
    private bool m_bShake;
    private float m_fTime;
    private int m_nMin;
    private int m_nMax;
    private Vector3 m_vPos;

    void Update()
    {
        if (m_bShake)
        {
            Transform transform = this.transform;

            // z is held at 0 during the shake whatever the start z was; the start z returns only
            // at the end.
            transform.localPosition = new Vector3(m_vPos.x + BT.Utility.GetRandomFloat(m_nMin, m_nMax), m_vPos.y + BT.Utility.GetRandomFloat(m_nMin, m_nMax), 0);

            if (Time.time > m_fTime)
            {
                if (m_CallBack != null)
                    m_CallBack();

                transform.localPosition = m_vPos;
                this.m_bShake = false;
                Destroy(this);
            }
        }
    }

    public static Shake Set(GameObject tarObj, float fTime, Action callBack)
    {
        return Set(tarObj, fTime, -10, 10, callBack);
    }

    public static Shake Set(GameObject tarObj, float fTime, int nMinRange, int nMaxRange, Action callBack)
    {
        Shake tar = tarObj.AddComponent<Shake>();

        tar.m_vPos = tarObj.transform.localPosition;
        tar.m_fTime = Time.time + fTime;
        tar.m_nMin = nMinRange;
        tar.m_nMax = nMaxRange;
        tar.m_CallBack = callBack;
        tar.m_bShake = true;

        return tar;
    }
}
