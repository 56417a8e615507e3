/*
 * At start, passes Num to the play window's free-row count when that window exists.
 */
using UnityEngine;

public class AddFreeRowCount : MonoBehaviour
{
    public int Num;
    void Start()
    {
        if (GeneralWnd<PlayWnd>.g_Self != null)
        {
            GeneralWnd<PlayWnd>.g_Self.AddFreeRowCount(Num);
        }
    }
}
