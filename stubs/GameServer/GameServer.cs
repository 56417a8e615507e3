// Stand-in for the game's servers, which are not here. The main server signs accounts up and logs
// them in (C2M_Login) and hands the client to the balance server with a key; the balance server
// logs the client in with that key (C2B_Login), keeps reported scores and answers the rank list.
// Accounts live in memory. Both speak the game's wire format through the game's own classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BT.Network;
using BT.Network.ProBase;
using BT.Network.Protocols;
using SocketLibs;

public class GameServer
{
    class Account
    {
        public string PassWord;
        public LoginData Data;
    }

    readonly string m_IP;
    readonly TcpListener m_Main, m_Balance;
    readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
    readonly Dictionary<long, Account> m_Keys = new Dictionary<long, Account>();
    readonly List<TcpSocket> m_Clients = new List<TcpSocket>();

    /// <summary>
    /// The main server on ip:port (port 0 takes a free one), the balance server on a free port of
    /// the same address.
    /// </summary>
    public GameServer(string ip, int port)
    {
        m_IP = ip;
        m_Main = new TcpListener(IPAddress.Parse(ip), port);
        m_Balance = new TcpListener(IPAddress.Parse(ip), 0);
    }

    public int Port { get { return ((IPEndPoint)m_Main.LocalEndpoint).Port; } }
    public int BalancePort { get { return ((IPEndPoint)m_Balance.LocalEndpoint).Port; } }

    public void Start()
    {
        m_Main.Start();
        m_Balance.Start();
        Accept(m_Main, OnMain);
        Accept(m_Balance, OnBalance);
    }

    public void Stop()
    {
        m_Main.Stop();
        m_Balance.Stop();
        foreach (TcpSocket client in Clients())
        {
            client.Disconnect();
        }
    }

    /// <summary>
    /// An account as a sign-up makes it, with points already earned. Returns its Aid.
    /// </summary>
    public long AddAccount(string account, string passWord, string nickName, long gamePoint)
    {
        lock (m_Accounts)
        {
            LoginData data = new LoginData() { Aid = m_Accounts.Count + 1, NickName = nickName, GamePoint = gamePoint };
            m_Accounts.Add(account, new Account() { PassWord = passWord, Data = data });
            return data.Aid;
        }
    }

    /// <summary>
    /// The account's data as the balance server keeps it, null when there is no such account.
    /// </summary>
    public LoginData GetAccount(string account)
    {
        lock (m_Accounts)
        {
            Account a;
            return m_Accounts.TryGetValue(account, out a) ? ProtocolBaseTool.Clone(a.Data) : null;
        }
    }

    /// <summary>
    /// Sends a protocol (Reset, MaxConnect, B2C_DisconnectClient...) on every open connection.
    /// </summary>
    public void Push(ProtocolBase protocol)
    {
        foreach (TcpSocket client in Clients())
        {
            client.SendProtocol(protocol);
        }
    }

    TcpSocket[] Clients()
    {
        lock (m_Clients)
        {
            return m_Clients.ToArray();
        }
    }

    void Accept(TcpListener listener, Action<TcpSocket, ProtocolBase> onProtocol)
    {
        Thread thread = new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpSocket client = new TcpSocket(listener.AcceptSocket());
                    ProtocolComplete complete = new ProtocolComplete();
                    complete.CompleteProtocolEvent += payload => onProtocol(client, ProtocolBase.Unpack(payload));
                    client.ReceiveDataEvent += complete.ReceiveData;
                    client.DisconnectEvent += () => { lock (m_Clients) m_Clients.Remove(client); };
                    lock (m_Clients) m_Clients.Add(client);
                    client.StartReceive();
                }
            }
            catch (Exception)
            {
                // Stop closed the listener
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    void OnMain(TcpSocket client, ProtocolBase protocol)
    {
        C2M_Login login = protocol as C2M_Login;
        if (login == null)
        {
            return;
        }

        // Every failure (on sign-up a taken account or an empty account or password; on login an
        // unknown account or a wrong password) answers ACCOUNTORPASSWORD_INVALID, the only failure
        // the game names for it.
        M2C_Login answer = new M2C_Login() { Result = (uint)DEFINE.RESULT.ACCOUNTORPASSWORD_INVALID };
        lock (m_Accounts)
        {
            Account account;
            bool known = m_Accounts.TryGetValue(login.Account ?? string.Empty, out account);
            if (login.CreateAccount)
            {
                account = null;
                if (!known && !string.IsNullOrEmpty(login.Account) && !string.IsNullOrEmpty(login.PassWord))
                {
                    AddAccount(login.Account, login.PassWord, login.NickName, 0);
                    account = m_Accounts[login.Account];
                }
            }
            else if (known && account.PassWord != login.PassWord)
            {
                account = null;
            }

            if (account != null)
            {
                long key = Random.Shared.NextInt64(1, long.MaxValue);
                m_Keys[key] = account;
                answer = new M2C_Login() { Result = (uint)DEFINE.RESULT.OK, pIP = m_IP, nPort = BalancePort, lKey = key };
            }
        }
        client.SendProtocol(answer);
    }

    void OnBalance(TcpSocket client, ProtocolBase protocol)
    {
        lock (m_Accounts)
        {
            switch (protocol)
            {
                case C2B_Login login:
                    Account account;
                    if (m_Keys.TryGetValue(login.lKey, out account))
                    {
                        client.SendProtocol(new B2C_ClientLogin() { LoginData = account.Data });
                    }
                    else
                    {
                        client.SendProtocol(new B2C_DisconnectClient() { uResult = (uint)DEFINE.RESULT.ACCOUNTORPASSWORD_INVALID });
                    }
                    break;
                case ReportScore report:
                    foreach (Account a in m_Accounts.Values.Where(r => r.Data.Aid == report.Aid))
                    {
                        a.Data.GamePoint = report.GamePoint;
                    }
                    break;
                case GetRankData rank:
                    rank.RankData = m_Accounts.Values.Select(r => r.Data).OrderByDescending(r => r.GamePoint).ToArray();
                    client.SendProtocol(rank);
                    break;
            }
        }
    }
}
