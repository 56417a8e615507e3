/*
 * Timer component created by Set, which adds it to a GameObject and fixes a finish time in ticks.
 * While it runs, Update fires the update event every frame; once the finish time is reached it
 * runs the callback and destroys the component. Ticks come from Unity's scaled Time.time, or with
 * UseRealTime from GData.g_PlayerData.GetTime().
 */
using UnityEngine;
using System;


public class Countdown : MonoBehaviour
{
    private Action m_CallBack;
    private bool m_bStart;
    public long m_lFinishTime;
    public bool UseRealTime;
    private long PauseTime;

    public event Action<Countdown> m_UpdateEvent;

    /// <summary>
    /// Remaining ticks, never negative: a finish at 50,000,000 with now at 30,000,000 leaves
    /// 20,000,000, which is 2 seconds.
    /// </summary>
    public long m_lRTime
    {
        get
        {
            long lRTime = m_lFinishTime - Ticks;

            return lRTime > 0 ? lRTime : 0;
        }
    }

    private long Ticks
    {
        get
        {
            return UseRealTime ? GData.g_PlayerData.GetTime().Ticks : (long)(Time.time * TimeSpan.TicksPerSecond);
        }
    }

    void Update()
    {
        if (m_bStart)
        {

            if (m_UpdateEvent != null)
                m_UpdateEvent(this);

            if (Ticks >= m_lFinishTime)
            {
                if (m_CallBack != null)
                    m_CallBack();

                Destroy(this);
            }
        }
    }

    public void Pause()
    {
        if (m_bStart)
        {
            PauseTime = Ticks;
            m_bStart = false;
        }
    }

    public void Continue()
    {
        if (!m_bStart)
        {
            // Moves the finish later by the paused span: paused at 10 s and resumed at 13 s adds
            // 30,000,000 ticks.
            m_lFinishTime += (Ticks - PauseTime);
            m_bStart = true;
        }
    }


    public static Countdown Set(GameObject tarObj, float fSecond, Action callBack, Action<Countdown> updateEvent = null, bool UseRealTime = false)
    {
        return Set(tarObj, (long)(fSecond * TimeSpan.TicksPerSecond), callBack, updateEvent, UseRealTime);
    }



    public static Countdown Set(GameObject tarObj, long lTime, Action callBack, Action<Countdown> updateEvent = null, bool UseRealTime = false)
    {
        Countdown tar = tarObj.AddComponent<Countdown>();
        tar.UseRealTime = UseRealTime;
        tar.m_CallBack = callBack;
        tar.m_lFinishTime = tar.Ticks + lTime;
        tar.m_UpdateEvent += updateEvent;
        tar.m_bStart = true;

        return tar;
    }
}
