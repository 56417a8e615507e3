/*
 * Fills one leaderboard row: shows the cup matching the rank, the rank label, the nickname and the
 * points with thousands separators.
 */
using UnityEngine;
using UnityEngine.UI;
using BT.Network.Protocols;
using System.Globalization;

public class RankRow : GeneralObj
{
    public GameObject[] Cup = new GameObject[4];
    public GameObject Hide;

    public Text Number;
    public Text NickName;
    public Text GamePoint;

    public void SetData(int No, LoginData Data)
    {
        for (int i = 0; i < Cup.Length; i++)
        {
            // Only the cup at index No - 1 is shown, so a rank beyond the array shows no cup.
            Cup[i].SetActive(i == No - 1);
        }

        Number.text = "No." + No;
        NickName.text = Data.NickName;
        GamePoint.text = string.Format(CultureInfo.InvariantCulture, "{0:#,0}", Data.GamePoint);
    }
}
