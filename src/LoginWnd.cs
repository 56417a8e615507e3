/*
 * Handles the login and sign-up screen. Ini connects NetWorkTask to the server from connection
 * record 1, fills the fields from PlayerPrefs and binds the buttons. Login and the nickname page's
 * confirm both go through LoginOrSinUp, which builds a C2M_Login, validates it with
 * CheckActionTask.Check, and then either sends it or shows the error string. RecordData saves
 * whatever the login fields hold when it is called.
 */
using BT.Network.Protocols;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class LoginWnd : GeneralWnd<LoginWnd>
{
    public InputField AccountInput, PasswordInput, NickNameInput, CreateAccountInput, CreatePasswordInput;
    public GameObject AccountActive, PasswordActive, NickNameActive, LoginBtn, SinUpBtn, NickNamePage, ConfirmNickNameBtn, CloseBtn;
    public Text Msg;
    protected override void Ini()
    {
        Msg.text = string.Empty;
        GameDataReader._CONNECTION_ data = GameDataReader.XmlData<uint, GameDataReader._CONNECTION_>.GetData(1);

        Debug.Log(data.IP + " " + data.Port);
        GeneralWnd<NetWorkTask>.g_Self.ConnectToServer(data.IP, data.Port);
        string Account = PlayerPrefs.GetString("account", string.Empty);
        string Pass = PlayerPrefs.GetString("password", string.Empty);
        // When no value is saved, the fields hold literal placeholder text, which is sent as typed
        // if the player does not replace it.
        AccountInput.text = string.IsNullOrEmpty(Account) ? "Account" : Account;
        PasswordInput.text = string.IsNullOrEmpty(Pass) ? "Passward" : Pass;
        CreateAccountInput.text = string.IsNullOrEmpty(Account) ? "Account" : Account;
        CreatePasswordInput.text = string.IsNullOrEmpty(Pass) ? "Passward" : Pass;
        NickNameInput.text = "NickName";
        UIEventListener.Get(CloseBtn).onClick = delegate
        {
            // Close first backs out of the nickname page; only a close with the page shut leaves
            // for MainWnd.
            if (NickNamePage.activeSelf)
            {
                NickNamePage.SetActive(false);
            }
            else
            {
                MainScreen.ChangeWnd(delegate
                 {
                     GeneralWnd<LoginWnd>.DestroyWnd();
                     GeneralWnd<MainWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                     GeneralWnd<MainWnd>.g_Self.ObjShow(true);
                 }, null, true);
            }
        };
        UIEventListener.Get(LoginBtn).onClick = delegate
        {
            LoginOrSinUp(true);
        };
        UIEventListener.Get(SinUpBtn).onClick = delegate
        {
            // Sign-up only opens the nickname page; the request is sent from ConfirmNickNameBtn.
            NickNamePage.SetActive(true);
        };
        UIEventListener.Get(ConfirmNickNameBtn).onClick = delegate
        {
            LoginOrSinUp(false);
        };
        UIEventListener.Get(AccountActive).onClick = delegate
        {
            AccountInput.ActivateInputField();
        };
        UIEventListener.Get(PasswordActive).onClick = delegate
        {
            PasswordInput.ActivateInputField();
        };
        UIEventListener.Get(NickNameActive).onClick = delegate
        {
            NickNameInput.ActivateInputField();
        };
    }
    public void ErrorMsg(uint StringID)
    {
        Msg.text = GameDataReader._STRINGDATA_.GetString(StringID);
    }
    void LoginOrSinUp(bool IsLogin)
    {
        C2M_Login stream = new C2M_Login();
        // Sign-up reads the create fields and copies them into the login fields, so a later
        // RecordData saves the new account.
        stream.CreateAccount = !IsLogin;
        if (!IsLogin)
        {
            stream.NickName = NickNameInput.text;
            stream.Account = CreateAccountInput.text;
            stream.PassWord = CreatePasswordInput.text;
            AccountInput.text = CreateAccountInput.text;
            PasswordInput.text = CreatePasswordInput.text;
        }
        else
        {
            stream.Account = AccountInput.text;
            stream.PassWord = PasswordInput.text;
        }

        var Result = CheckActionTask.Check(stream);
        // Only RESULT.OK sends; any other result is used directly as a string id for the message.
        if (Result == DEFINE.RESULT.OK)
        {
            Msg.text = string.Empty;
            TalvoviaTool.Send(stream);
        }
        else
        {

            Msg.text = GameDataReader._STRINGDATA_.GetString((uint)Result);
        }

    }


    public void RecordData()
    {
        PlayerPrefs.SetString("account", AccountInput.text);
        PlayerPrefs.SetString("password", PasswordInput.text);
    }
    /// <summary>
    /// True when the word has no character outside ASCII letters and digits; an empty string also
    /// returns true.
    /// </summary>
    public bool IsNumandEG(string word)
    {
        Regex re = new Regex("[^A-Za-z0-9]");
        return !re.IsMatch(word);
    }
    public bool IsTooLong(string word)
    {
        // Counts bytes under Encoding.Default, not characters; e.g. a 9-letter ASCII word returns
        // true.
        return Encoding.Default.GetBytes(word).Length > 8;
    }
}
public class ServerObj : GeneralObj
{
}
