/*
 * Static extension helpers shared across the client: inclusive range tests, length-prefixed
 * protocol framing for the TCP socket, bit flags, tolerant string parsing and placeholder filling,
 * a clamped lerp, and tag search through a transform tree. Further helpers cover transform resets,
 * list teardown, screen capture to PNG and an Android share intent. SaveImage returns the path
 * that ShareImage expects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BT.Network.Protocols;
using BT.Network.ProBase;
using UnityEngine;
using UnityEngine.UI;

static public class TalvoviaTool
{
   
    /// <summary>
    ///  判斷數值是否大於等於Min小於等於Max，如0.1f in (0.1f, 1.0f)
    /// </summary>
    public static bool InRange(this float Value, float Min, float Max)
    {
        // Both ends are inclusive, so 0.1f is in (0.1f, 1.0f); with Min greater than Max the
        // result is always false.
        return (Value <= Max && Value >= Min);
    }

    #region NetWork

    /// <summary>
    /// TcpSocket 寫出 BT.Network.Protocol Class 的類別
    /// </summary>
    /// <param name="TcpSocket"></param>
    /// <param name="Protocol"></param>
    public static void SendProtocol(this SocketLibs.TcpSocket TcpSocket, BT.Network.ProBase.ProtocolBase Protocol)
    {
        // Failures from packing or sending are swallowed and only logged through
        // Console.WriteLine, which prints only in debug builds, so the caller gets no signal.
        try
        {
            TcpSocket.Send(ProtocolToBinary(Protocol));
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }

    /// <summary>
    /// 壓縮成 Netwrok Byte 陣列
    /// </summary>
    public static byte[] ProtocolToBinary(this BT.Network.ProBase.ProtocolBase Protocol)
    {
        return GetSendByteArray(Protocol.Pack());
    }

    /// <summary>
    /// 壓縮成 Netwrok Byte 陣列
    /// </summary>
    private static Byte[] GetSendByteArray(Byte[] aData) // 轉Byte[]
    {
        List<byte> aByteList = new List<byte>();
        // BitConverter writes the int length as 4 bytes in the machine's byte order; a 10-byte
        // payload becomes 14 bytes, the first four holding 10.
        aByteList.AddRange(BitConverter.GetBytes(aData.Length)); //Byte[]長度
        aByteList.AddRange(aData);//Byte[]資料(傳送資料)
        return aByteList.ToArray();
    }
    #endregion NetWork

    #region System

    /// <summary>
    /// 取得Enum的Name，查看此數值的型態
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public static string GetName(this Enum e) { return Enum.GetName(e.GetType(), e); }

    /// <summary>
    /// Bit 標籤
    /// </summary>
    /// <param name="target"></param>
    /// <param name="flag"></param>
    /// <returns></returns>
    public static bool IsFlag(Int64 lTarget, Int64 lFlag) { return !((lTarget & lFlag) == 0); }

    /// <summary>
    /// Bit 標籤
    /// </summary>
    /// <param name="target"></param>
    /// <param name="flag"></param>
    /// <returns></returns>
    public static bool IsFlag(int nTarget, int nFlag) { return !((nTarget & nFlag) == 0); }

    /// <summary>
    /// Bit 標記
    /// </summary>
    /// <param name="target"></param>
    /// <param name="flag"></param>
    public static void AddFlag(ref int nTarget, int nFlag)
    {
        // OR sets the flag bits and keeps all others; adding 0b0010 to 0b0101 gives 0b0111.
        nTarget = (nTarget | nFlag);
    }

    public static void RemoveFlag(ref int nTarget, int nFlag)
    {
        // AND with the complement clears only the flag bits; removing 0b0010 from 0b0111 gives
        // 0b0101.
        nTarget = (nTarget & (~nFlag));
    }

    /// <summary>
    /// Bit 標記
    /// </summary>
    /// <param name="target"></param>
    /// <param name="flag"></param>
    public static void AddFlag(ref Int64 lTarget, Int64 lFlag)
    {
        lTarget = (lTarget | lFlag);
    }

    public static void RemoveFlag(ref Int64 lTarget, Int64 lFlag)
    {
        lTarget = (lTarget & (~lFlag));
    }

    public static int ToInt(this string pValue)
    {
        var aInt = 0;
        // TryParse leaves 0 on failure, so null, empty, non-numeric or out-of-range text all yield
        // 0.
        int.TryParse(pValue, out aInt);
        return aInt;
    }

    //Test
    public static bool NeedStringFormat(this string pTar)
    {
        // Checks only for "{0}"; a string holding just "{1}" reports false.
        if (pTar.Contains("{0}"))
        {
            return true;
        }
        return false;
    }

    //Test
    public static string StringFormat(this string pTar, params object[] args)
    {
        int nIndex = 0;
        string rStr = pTar;
        // Replaces {0}, {1} and so on in order and stops at the first index not present: in "{0}
        // and {2}", {0} is filled and {2} is kept as written. Missing or null arguments become
        // empty text, and forms like {0:N2} are not matched.
        while (rStr.Contains("{" + nIndex + "}"))
        {
            string aStr = string.Empty;
            if (args.Length > nIndex)
            {
                object aObj = args[nIndex];
                if (aObj != null)
                    aStr = aObj.ToString();
            }

            rStr = rStr.Replace("{" + nIndex + "}", aStr);
            ++nIndex;
        }
        return rStr;
    }

    #endregion System

    #region Math

    /// <summary>Lerp的改寫，t限制在0~1之間</summary>
    public static float Lerp(float from, float to, float t)
    {
        // t is clamped before interpolating: Lerp(10, 20, 1.5f) gives 20 and Lerp(10, 20, -1)
        // gives 10.
        if (t > 1)
        {
            t = 1;
        }
        else if (t < 0)
        {
            t = 0;
        }
        return from + (to - from) * t;
    }
    #endregion Math

    #region Unity

    /// <summary>
    /// 打Tag印在物件內，用來找到Cache的物件
    /// </summary>
    public static Transform GetTransformByTag(this Transform Parent, string tag)
    {

        // Depth-first: each child's whole subtree is searched before its next sibling, and the
        // parent itself is never tested; returns null when nothing matches.
        for (int i = 0; i < Parent.childCount; ++i)
        {
            Transform aTrans = Parent.GetChild(i);

            if (aTrans.tag == tag)
            {
                return aTrans;
            }
            else if (aTrans.childCount > 0)
            {
                Transform aFound = aTrans.GetTransformByTag(tag);
                if (aFound != null)
                {
                    return aFound;
                }
            }
        }
        return null;
    }
    #endregion Unity.

    #region GameObject.
    public static void GameObjectIni<T>(this T aObj)
        where T : MonoBehaviour
    {
        GameObjectIni(aObj, Vector3.zero);
    }

    public static void GameObjectIni<T>(this T aObj, Vector3 vPos)
        where T : MonoBehaviour
    {
        GameObjectIni(aObj.gameObject, vPos);
    }

    public static void GameObjectIni(this GameObject aObj)
    {
        GameObjectIni(aObj, Vector3.zero);
    }

    public static void GameObjectIni(this GameObject aObj, Vector3 vPos)
    {
        // Places the object at vPos relative to its parent, with no rotation and unit scale.
        aObj.transform.localPosition = vPos;
        aObj.transform.localEulerAngles = Vector3.zero;
        aObj.transform.localScale = Vector3.one;
    }
    #endregion GameObject.

    #region Protocol

    public static void Send(this ProtocolBase aData)
    {
        NetWorkTask.Send(aData);
    }

    public static void SendNote(this DEFINE.RESULT message)
    {
    }
    #endregion Protocol

    #region List
    public static void ClearObj<T>(this List<T> target)
        where T : GeneralObj
    {
        // A copy is walked, since an entry may take itself out of the list as it is destroyed.
        foreach (var obj in target.ToArray())
        {
            if (obj != null && obj.gameObject != null)
            {
                obj.DestroySelf();
            }
        }
        // Clears after destroying, so entries that were skipped as null also leave the list.
        target.Clear(); // 清除引用
    }

    public static void ClearGameObj(this List<GameObject> target)
    {
        foreach (var obj in target)
        {
            // Object.Destroy takes effect at the end of the frame, so the objects still exist
            // until then even though the list is emptied.
            UnityEngine.Object.Destroy(obj);
        }
        target.Clear(); // 清除引用
    }

    #endregion List
    public static IEnumerator CaptureByRect(float CaptureDelayTime, Rect mRect, Action<Texture2D> CallBack)
    {
        // Waiting for the end of the frame after the delay lets ReadPixels copy a fully rendered
        // frame.
        yield return new WaitForSeconds(CaptureDelayTime);
        yield return new WaitForEndOfFrame();

        // Rect width and height are truncated to whole pixels; ReadPixels copies from the active
        // render target into the texture's origin.
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height,
            TextureFormat.RGB24, false);
        mTexture.filterMode = FilterMode.Point;
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        if (CallBack != null)
        {
            CallBack(mTexture);
        }
    }
    public static string SaveImage(Texture2D Texture)
    {
        DateTime mDateTime = UnbiasedTime.Instance.Now();
        // The file name is the tick count of UnbiasedTime's current time under the persistent data
        // folder, and the full path is returned.
        string Path = Application.persistentDataPath + "/" + mDateTime.Ticks + ".png";
        byte[] bytes = Texture.EncodeToPNG();
        File.WriteAllBytes(Path, bytes);

        return Path;

    }


    public static void CopyOutLine(this Outline Target, Outline Source)
    {
        Target.effectColor = Source.effectColor;
        Target.effectDistance = Source.effectDistance;
        Target.useGraphicAlpha = Source.useGraphicAlpha;
    }

    public static void ShareImage(string imageFileName, string subject, string title, string message)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        // Builds an Android ACTION_SEND intent for an image with subject, title and text extras;
        // AndroidJavaObject calls work only in an Android player.
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
        
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", imageFileName);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
        bool fileCheck = fileObject.Call<bool>("exists");
        // The image stream is attached only if the file exists, so a bad path still opens the
        // share sheet with just the text.
        if (fileCheck)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Wraps the intent in a chooser so the user picks the target app, then starts it from
        // Unity's current activity.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", chooser);
    }
}
