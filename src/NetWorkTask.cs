/*
 * Holds the one static TCP connection and runs a two-server login. ConnectToServer links to the
 * main server; its raw data is assembled by a ProtocolComplete and passed on to MainProtocolEvent.
 * When an M2C_Login reply reports OK, the handler closes that link, connects to the address and
 * port in the reply, routes that server's protocols to BalanceProtocolEvent and sends C2B_Login
 * with the reply's key. Send writes to whichever connection is current and only logs when there is
 * none.
 */
using BT.Network.ProBase;
using BT.Network.Protocols;
using BT.Network;
using SocketLibs;
using UnityEngine.Purchasing;

public class NetWorkTask : GeneralWnd<NetWorkTask>
{
    public static TcpSocketClient m_ConnectObj { get; private set; }

    public bool m_IsTryLogin;

    /// <summary>
    /// Only publishes this instance as g_Self; base.Awake is not called.
    /// </summary>
    protected override void Awake()
    {
        g_Self = this;
    }

    protected override void Ini()
    {
        base.Ini();
        SetMainServerPacketReceived(MainProtocolEvent.m_Event);
    }

    void Update()
    {
        // Both events are polled every frame, whichever server m_ConnectObj currently points at.
        MainProtocolEvent.m_Event.CallInMainThread();
        BalanceProtocolEvent.m_Event.CallInMainThread();
    }

    public void DisConnect()
    {
        // Needs a current connection; afterwards Send only logs until ConnectToServer runs again.
        m_ConnectObj.Disconnect();
        m_ConnectObj = null;
    }

    /// <summary>
    /// Each login window calls this; the handlers of the shared MainProtocolEvent are added once,
    /// in Ini.
    /// </summary>
    public void ConnectToServer(string pIP, int nPort)
    {
        m_ConnectObj = new TcpSocketClient(pIP, nPort);

        UnityEngine.Debug.Log("建立與MainServer的連線");

        ProtocolComplete ProtocolComplete = new ProtocolComplete();

        ProtocolComplete.CompleteProtocolEvent += CompleteProtocol =>
        {
            // The lambda reads the static m_ConnectObj when a protocol arrives, so it passes
            // whatever connection is current at that moment, not necessarily the one created
            // above.
            MainProtocolEvent.m_Event.OnProtocolReceived(m_ConnectObj, CompleteProtocol);
        };

        m_ConnectObj.ReceiveDataEvent += Data =>
        {
            ProtocolComplete.ReceiveData(Data);
        };

        m_ConnectObj.DisconnectEvent += () =>
        {
            UnityEngine.Debug.Log("MainServer DisConnect!");
        };

        m_ConnectObj.UnConnectEvent += () =>
        {
            UnityEngine.Debug.Log("UnConnect");
        };

        m_ConnectObj.StartClient();
    }

    private void SetMainServerPacketReceived(ProtocolReceived tar)
    {
        tar.OnMaxConnectReceived += (e, protocolData) =>
        {
            UnityEngine.Debug.Log("MaxConnect");
        };

        tar.OnM2C_LoginReceived += (e, protocol) =>
        {
            // Result travels as a uint, so the OK enum value is cast for the comparison.
            if (protocol.Result == (uint)DEFINE.RESULT.OK)
            {
                LoginWnd.g_Self.RecordData();

                m_ConnectObj.Disconnect();

                m_ConnectObj = new TcpSocketClient(protocol.pIP, protocol.nPort);

                ProtocolComplete ProtocolComplete = new ProtocolComplete();

                ProtocolComplete.CompleteProtocolEvent += CompleteProtocol =>
                {
                    BalanceProtocolEvent.m_Event.OnProtocolReceived(m_ConnectObj, CompleteProtocol);
                };

                m_ConnectObj.ReceiveDataEvent += Data =>
                {
                    ProtocolComplete.ReceiveData(Data);
                };

                m_ConnectObj.DisconnectEvent += () =>
                {
                    UnityEngine.Debug.Log("Balance DisConnect!");
                };

                m_ConnectObj.StartClient();
                
                // Hands the key from the login reply to the newly connected server.
                TalvoviaTool.Send(new C2B_Login() { lKey = protocol.lKey });

                m_IsTryLogin = true;
            }
            else
            {
                // Any other result goes to the login window as the raw uint code.
                LoginWnd.g_Self.ErrorMsg(protocol.Result);
            }
        };
    }

    public static void Send(ProtocolBase message)
    {
        if (m_ConnectObj != null)
        {
            TalvoviaTool.SendProtocol(m_ConnectObj, message);
        }
        else
        {
            UnityEngine.Debug.Log("m_ConnectObj is null");
        }
    }

}
