/*
 * Validates a login request and returns the result code of the first rule it breaks. Account, then
 * password, must hold only ASCII letters and digits and then be at most 8 bytes long. For a new
 * account the nickname is checked further only when IsSpecialWord flags it or it is too long.
 */
using UnityEngine;
using BT.Network.Protocols;
using System.Text.RegularExpressions;
using System.Text;
using BT.Network;

public static class CheckActionTask
{
    public static DEFINE.RESULT Check(C2M_Login protocol)
    {
        if (IsNumandEG(protocol.Account) == false)
        {
            return DEFINE.RESULT.ACCOUNTORPASSWORD_INVALID;
        }

        if (IsNumandEG(protocol.PassWord) == false)
        {
            return DEFINE.RESULT.ACCOUNTORPASSWORD_INVALID;
        }

        if (IsTooLong(protocol.Account))
        {
            return DEFINE.RESULT.ACCOUNTORPASSWORD_TOOLONG;
        }

        if (IsTooLong(protocol.PassWord))
        {
            return DEFINE.RESULT.ACCOUNTORPASSWORD_TOOLONG;
        }

        if (protocol.CreateAccount)
        {
            if(GameDataReader.FuncClass.IsSpecialWord(protocol.NickName) || IsTooLong(protocol.NickName))
            {
                // An empty nickname is reported here, before the character and length checks,
                // since both of those would pass it.
                if (string.IsNullOrEmpty(protocol.NickName))
                {
                    return DEFINE.RESULT.CREATENICKNAME_EMPTY;
                }

                if (IsNumandEG(protocol.NickName) == false)
                {
                    return DEFINE.RESULT.ACCOUNTORPASSWORD_INVALID;
                }

                if (IsTooLong(protocol.NickName))
                {
                    return DEFINE.RESULT.ACCOUNTORPASSWORD_TOOLONG;
                }
            }
        }

        return DEFINE.RESULT.OK;
    }

    public static bool IsNumandEG(string word)
    {
        // Any character outside A-Z, a-z and 0-9 fails; an empty string passes.
        Regex reg = new Regex("[^A-Za-z0-9]");


        return !reg.IsMatch(word);

    }

    public static bool IsTooLong(string word)
    {
        // Counts Encoding.Default bytes, not characters; nine ASCII letters or digits fail.
        return System.Text.Encoding.Default.GetBytes(word).Length > 8;
    }
}
