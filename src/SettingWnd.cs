/*
 * Settings window that shows exactly one of its menu, language and credit pages, opening the menu
 * on initialization. Sound state is read from player preferences and applied to both the audio
 * manager's source and the global listener. A static helper grants a character when a store
 * purchase is restored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SettingWnd : GeneralWnd<SettingWnd>
{
    public GameObject LangBtn;
    public GameObject SoundBtn;
    public GameObject CreditBtn;

    //(O.O.UI主選單)
    public GameObject LangPage;
    public GameObject CreditPage;
    public GameObject MenuPage;
    public GameObject ReturnBtn;
    public GameObject RestoreBtn;//取回購買項目

    protected override void CloseObj()
    {
        base.CloseObj();
    }



    /// <summary>
    /// Only product ids starting with the character prefix are handled, and the rest of the id must
    /// parse as an unsigned number, e.g. "cutieanimal12" gives id 12. An owned character is left
    /// untouched; otherwise a new record is stored unnamed, not in use and marked new.
    /// </summary>
    public static void Restore(UnityEngine.Purchasing.Product product)
    {
        //取得内购产品ID
        string strProductId = product.definition.id;
        //精灵类角色解锁
        if (strProductId.StartsWith("cutieanimal"))
        {
            uint cid = uint.Parse(strProductId.Remove(0, "cutieanimal".Length));
            if (GData.g_PlayerData.CharacterCol.HasData(cid)) return;
            BT.Network.Protocols.CharacterData CharacterData = new BT.Network.Protocols.CharacterData();
            CharacterData.Xid = cid;
            CharacterData.CharacterName = string.Empty;
            CharacterData.IsUsing = false;
            CharacterData.IsNew = true;
            GData.g_PlayerData.CharacterCol.UpdateData(CharacterData);
        }
    }

    protected override void Ini()
    {
        base.Ini();
        RestoreBtn.transform.parent.gameObject.SetActive(false);
        UpdateSoundUI();
        OpenMenuPage();
    }

    public static bool UpdateSound()
    {
        // A stored value of 0, also the default when unset, means sound on at volume 0.75; any
        // other value mutes both outputs. Returns whether sound is on.
        bool IsOpen = PlayerPrefs.GetInt("IsOpen", 0) == 0;
        GeneralWnd<AudioManager>.g_Self.audio.volume = IsOpen ? 0.75f : 0f;
        AudioListener.volume = IsOpen ? 0.75f : 0f;
        return IsOpen;
    }


    private void UpdateSoundUI()
    {
        UpdateSound();
    }

    private void CloseAllPage()
    {
        LangPage.SetActive(false);
        CreditPage.SetActive(false);
        MenuPage.SetActive(false);
    }

    private void OpenMenuPage()
    {
        CloseAllPage();
        MenuPage.SetActive(true);
    }

    private void OpenLangPage()
    {
        CloseAllPage();
        LangPage.SetActive(true);
    }

    private void OpenCreditPage()
    {
        CloseAllPage();
        CreditPage.SetActive(true);
    }
}
