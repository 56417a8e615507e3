/*
 * Uses the same deferral as the balance events: messages from the socket are queued and dispatched
 * through the base class one per CallInMainThread call. Its constructor subscribes no handlers.
 */
using System;
using BT.Network;
using BT.Network.Protocols;
using BT.Network.ProBase;
using BT.Util;
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Concurrent;

/// <summary>
/// 協議事件 類別 幫助客戶端#更便易閱讀
/// 事件通知 與 協議對象 註冊與反註冊
/// </summary>
public class MainProtocolEvent : ProtocolReceived
{ 
   
    //靜態唯一 TcpSocket 事件
    public static readonly MainProtocolEvent m_Event = new MainProtocolEvent();

    ConcurrentQueue<Action> AsyncAction = new ConcurrentQueue<Action>();
    MainProtocolEvent()
    {

    }

    public void CallInMainThread()
    {
        Action aAction;
        // Dequeues and runs only the oldest pending message, so callers must invoke it repeatedly
        // to drain a backlog.
        if (AsyncAction.TryDequeue(out aAction))
        {
            aAction();
        }
    }

    override public void OnProtocolReceived(SocketLibs.TcpSocket Remote, byte[] Message)
    {
        AsyncAction.Enqueue(() =>
        {
            base.OnProtocolReceived(Remote, Message);
        });
        
    }
}
