/*
 * Defers incoming protocol messages from the socket into a concurrent queue and handles them
 * later, one per CallInMainThread call, through the base ProtocolReceived dispatch. Handlers that
 * touch windows therefore run on the thread that drains the queue. The private constructor runs
 * once for the static m_Event instance and subscribes handlers for server resets, forced
 * disconnects, login replies and rank data.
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
public class BalanceProtocolEvent : ProtocolReceived
{
    /// <summary>
    /// Filled from the receiving thread and emptied by CallInMainThread; ConcurrentQueue lets both
    /// sides run at once without a lock.
    /// </summary>
    ConcurrentQueue<Action> AsyncAction = new ConcurrentQueue<Action>();
    BalanceProtocolEvent()
    {

	//在此新增Function用來註冊Protocol的事件

        OnResetReceived += (e, protocolData) =>
            {
                // Only logs the reset kind; any other reset type falls through silently.
                switch (protocolData.GetOrSetResetType)
                {
                    case DEFINE.SERVER_VALUE_TYPE.RESET_DAILY_5:
                        Console.WriteLine("Client : 現在進行00:00每日重置");
                        break;
                    case DEFINE.SERVER_VALUE_TYPE.RESET_DAILY_3:
                        Console.WriteLine("Client : 現在進行03:00每日重置");
                        break;
                    case DEFINE.SERVER_VALUE_TYPE.RESET_WEEK:
                        Console.WriteLine("Client : 現在進行每周重置");
                        break;
                    case DEFINE.SERVER_VALUE_TYPE.RESET_MONTH:
                        Console.WriteLine("Client : 現在進行每月重置");
                        break;
                    case DEFINE.SERVER_VALUE_TYPE.RESET_MONTH_HOUR:
                        Console.WriteLine("Client : 現在進行每月00:00重置");
                        break;
                }
            };

        // Order matters here. The player cache is reset and the windows closed before the
        // disconnect, and a new login window is made and shown last.
        OnB2C_DisconnectClientReceived += (e, protocolData) =>
                                            {
                                                ((DEFINE.RESULT)protocolData.uResult).SendNote();

                                                // 重設玩家資料快取，如啟動時從存檔讀回
                                                GData.Ini();
                                                // 銷毀場景上，所有的視窗
                                                MainScreen.CloseWnd();
                                                GeneralWnd<NetWorkTask>.g_Self.DisConnect();

                                                // The login window is created after CloseWnd, so
                                                // that call cannot take it down with the rest.
                                                GeneralWnd<LoginWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/Unit/LoginPage");
                                                GeneralWnd<LoginWnd>.g_Self.ObjShow(true);

                                            };

        OnB2C_ClientLoginReceived +=
             (e, protocolData) =>
             {
                // Copies the game points and account id from the reply into the cached account
                // before switching to the main window.
                var aAccount = GData.g_PlayerData.GetAccount();
                aAccount.GamePoint = protocolData.LoginData.GamePoint;
                aAccount.lAID = protocolData.LoginData.Aid;
                GData.g_PlayerData.UpdateData(aAccount);
                MainScreen.ChangeWnd(() =>
                                        {
                                            GeneralWnd<LoginWnd>.DestroyWnd();
                                            GeneralWnd<MainWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                                            GeneralWnd<MainWnd>.g_Self.ObjShow(true);
                                        }, null, true) ;
            };

        OnGetRankDataReceived +=
           (e, protocolData) =>
           {
               // The data is stored statically even when no rank window exists, so one opened
               // later can read it.
               RankWnd.RankCol = protocolData.RankData;
                  
               if (GeneralWnd<RankWnd>.g_Self != null)
               {
                   // IsSend is cleared only when a window is open to show the data.
                   RankWnd.IsSend = false;
                   GeneralWnd<RankWnd>.g_Self.ObjShow(true);
               }

           };
    }

    //靜態唯一 TcpSocket 事件
    public static readonly BalanceProtocolEvent m_Event = new BalanceProtocolEvent();

    public void CallInMainThread()
    {
        Action aAction;
        // Runs at most one queued message per call; when the queue is empty nothing happens.
        if (AsyncAction.TryDequeue(out aAction))
        {
            aAction();
        }
    }

    override public void OnProtocolReceived(SocketLibs.TcpSocket Remote, byte[] Message)
    {
        // The message array is captured as given and parsed only when the action runs.
        AsyncAction.Enqueue(() =>
        {
            base.OnProtocolReceived(Remote, Message);
        });

    }
}
