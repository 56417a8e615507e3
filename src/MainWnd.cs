/*
 * Builds the main menu. Ini shows the coin total and sound state, then wires the buttons through
 * UIEventListener. Two corner panels slide and rotate on a Countdown. The spin button appears only
 * when the last daily gift predates the latest reset. Buttons that leave the menu share the
 * IsClickBtn guard and go through MainScreen.ChangeWnd, where the first callback destroys this
 * window and builds the next one.
 */
using BT.Network.Protocols;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class MainWnd : GeneralWnd<MainWnd>
{
    [Header("標題圖片")]
    public Sprite[] TitleResources = new Sprite[0];
    [Header("粉絲團網址")]
    public string ContactUsURL;
    [Header("按鈕動畫時間")]
    public float AreaPlayTime = 0.5f;
    public Text CoinNumText;
    public GameObject PlayBtn, SelectCharacterBtn, ShopWndBtn, ContactUs, HelpPageWndBtn, RestoreBtn, RankBtn, LangPage;
    public GameObject[] LangBtnCol = new GameObject[0];
    public GameObject ChangeLangBtn, SoundBtn, SoundOn, SoundOff;
    public GameObject SpinBtn, LeftBtn, RightBtn, LeftArea, RightArea;
    public GameObject TeamBtn, TeamPage, JCSBtn, CloseTeamBtn;
    public GameObject NewObj;
    public SpinWnd SpinWnd;
    public Image Title;

    /// <summary>
    /// Set by each button that leaves the menu and never cleared here. It blocks repeat clicks
    /// during a transition, and a rebuilt MainWnd starts again with false.
    /// </summary>
    bool IsClickBtn = false;

    protected override void Ini()
    {
        base.Ini();

        GeneralWnd<AudioManager>.g_Self.PlayBGM("BGM_PrettyIdol");

        // SpinWnd later counts this text up from the balance shown here.
        CoinNumText.text = GData.g_PlayerData.GetAccount().Money.ToString();
        UpdateSoundUI();
        RestoreBtn.transform.gameObject.SetActive(false);

        // The left and right closures capture these locals, so they persist between clicks. The
        // Playing flags block a new animation while one runs, and the In flags record which end
        // each panel is at.
        bool IsLeftPlaying = false;
        bool IsRightPlaying = false;

        bool IsLeftIn = true;
        bool IsRightIn = true;

        // The marker shows when at least one character in the player's collection is flagged new.
        NewObj.SetActive(GData.g_PlayerData.CharacterCol.Col.Count(r => r.Value.IsNew) > 0);
        UIEventListener.Get(TeamBtn).onClick = () => { TeamPage.SetActive(true); };
        UIEventListener.Get(CloseTeamBtn).onClick = () => { TeamPage.SetActive(false); };
        UIEventListener.Get(JCSBtn).onClick = () =>
        {
            // Opens one of two store pages, chosen by ParameterManager's IsTapTap flag.
            if (ParameterManager.g_Self.IsTapTap)
            {
                Application.OpenURL("https://www.taptap.com/app/61348");
            }
            else
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.BRIBETIA.CutieRush");
            }
        };

        UIEventListener.Get(LeftBtn).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            // The click sound plays even when the click is ignored because an animation is still
            // running.
            if (IsLeftPlaying)
                return;
            IsLeftPlaying = true;

            // Going out turns the button from 0 to 180 degrees and moves the panel from 420 to 0.
            // Going back reverses both. The In flag flips only when the countdown ends, so the
            // next click starts from that end state.
            float FromRot = IsLeftIn ? 0 : 180;
            float ToRot = IsLeftIn ? 180 : 0;

            float FromPos = IsLeftIn ? 420 : 0;
            float ToPos = IsLeftIn ? 0 : 420;

            Countdown.Set(gameObject, AreaPlayTime, () =>
            {
                IsLeftPlaying = false;
                IsLeftIn = !IsLeftIn;
            }, (Countdown countdown) =>
            {
                // m_lRTime is divided by the duration in 100 ns ticks, so RemainRatio runs from 1
                // down to 0. That is why Lerp takes (To, From) here and not (From, To). For example,
                // 0.25 s left of 0.5 s gives 2500000 / 5000000 = 0.5.
                float RemainRatio = countdown.m_lRTime / (AreaPlayTime * TimeSpan.TicksPerSecond);
                float TempPos = TalvoviaTool.Lerp(ToPos, FromPos, RemainRatio);
                LeftBtn.transform.localEulerAngles = new Vector3(0, 0, TalvoviaTool.Lerp(ToRot, FromRot, RemainRatio));
                // Both x and y use TempPos, so the left panel moves diagonally. For example,
                // halfway through going out, Lerp(0, 420, 0.5) gives 210 and the panel sits at
                // (-210, -210).
                LeftArea.transform.localPosition = new Vector3(-TempPos, -TempPos, 0);
            });
        };

        UIEventListener.Get(RightBtn).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (IsRightPlaying)
                return;
            IsRightPlaying = true;

            float FromRot = IsRightIn ? 0 : 180;
            float ToRot = IsRightIn ? 180 : 0;

            float FromPos = IsRightIn ? 420 : 0;
            float ToPos = IsRightIn ? 0 : 420;

            Countdown.Set(gameObject, AreaPlayTime, () =>
            {
                IsRightPlaying = false;
                IsRightIn = !IsRightIn;
            }, (Countdown countdown) =>
            {
                float RemainRatio = countdown.m_lRTime / (AreaPlayTime * TimeSpan.TicksPerSecond);
                float TempPos = TalvoviaTool.Lerp(ToPos, FromPos, RemainRatio);
                RightBtn.transform.localEulerAngles = new Vector3(0, 0, TalvoviaTool.Lerp(ToRot, FromRot, RemainRatio));
                // Mirrors the left panel with positive x, so the right panel moves along the
                // opposite diagonal.
                RightArea.transform.localPosition = new Vector3(TempPos, -TempPos, 0);
            });
        };

        // The daily spin resets at 08:00 UTC. If the current time is before today's reset, the
        // last reset was yesterday's 08:00, so one day in ticks is subtracted. GiftToResetTicks is
        // positive only when the last gift came before the most recent reset.
        DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
        DateTime date = GData.g_PlayerData.GetTime();
        DateTime hitTime = new DateTime(date.Year, date.Month, date.Day, 8, 0, 0, DateTimeKind.Utc);
        float GiftToResetTicks = 0;

        // When the current time equals hitTime exactly, the else branch runs and yesterday's reset
        // is used.
        if (date > hitTime)
            GiftToResetTicks = hitTime.Ticks - account.LastDailyGiftTime;
        else
            GiftToResetTicks = hitTime.Ticks - TimeSpan.TicksPerDay - account.LastDailyGiftTime;

        // GiftToResetTicks is a float holding a tick difference, so precision is coarse. Only its
        // sign is used.
        SpinBtn.SetActive(GiftToResetTicks > 0);
        UIEventListener.Get(SpinBtn).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            SpinWnd.ObjShow(true);
        };

        UIEventListener.Get(RestoreBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            ResourcesLoadManager.LoadAsync("ResGUI/Unit/IAPWaitWnd", (UnityEngine.Object Obj) =>
            {
                // The prefab loads asynchronously, so this window may already be destroyed. In
                // that case Unity's bool conversion of this is false and the handler stops.
                if (!this)
                    return;

                GameObject WaitWnd = Instantiate(Obj as GameObject, this.transform);
                WaitWnd.transform.localEulerAngles = Vector3.zero;
                WaitWnd.transform.localPosition = new Vector3(0, 0, -400);

                // The first callback handles a successful restore by removing ads and passing the
                // product to SettingWnd. The second removes the wait window once restore reports
                // back, whatever the value of isFinish.
                Store.Instance.Restore((bool isSuccess, Product product) =>
                {
                    if (isSuccess)
                    {
                        BTUITools.AnyPurchaseRemoveAd();
                        SettingWnd.Restore(product);
                    }
                }, (bool isFinish) =>
                {
                    if (WaitWnd != null)
                        Destroy(WaitWnd);
                });
            });
        };
        BTUITools.LangImage(Title, TitleResources);

        // The loop runs over the defined languages and uses the same index into LangBtnCol, so
        // LangBtnCol needs at least that many buttons. Index copies I, so each closure keeps its
        // own language.
        for (int I = 0; I < DEFINE.ALL_DEFINE.Lang.Length; I++)
        {
            int Index = I;
            UIEventListener.Get(LangBtnCol[I]).onClick = () =>
            {
                GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
                if (BTUITools.LangIndex == Index)
                    return;
                // Saves the choice under PlayerPrefs key lang and reloads the string table. It
                // then, inside a transition, destroys and recreates both PlayWnd and MainWnd after
                // the new table is loaded.
                GameDataReader._STRINGDATA_.LangPath = DEFINE.ALL_DEFINE.Lang[Index];
                PlayerPrefs.SetInt("lang", Index);
                BTUITools.LangIndex = Index;
                GameDataReader.XmlData<GameDataReader._STRINGDATA_>.Reader("string");
                MainScreen.ChangeWnd(() =>
                {
                    GeneralWnd<PlayWnd>.DestroyWnd();
                    GeneralWnd<PlayWnd>.Create(GeneralWnd<GameMainObj>.g_Self.transform, "ResGUI/PlayWnd/PlayWnd");
                    GeneralWnd<PlayWnd>.g_Self.ObjShow(true);

                    GeneralWnd<MainWnd>.DestroyWnd();
                    GeneralWnd<MainWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                    GeneralWnd<MainWnd>.g_Self.ObjShow(true);
                }, null, true);
            };
        }

        UIEventListener.Get(SoundBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            // Key IsOpen stores 0 for on and 1 for off, and a missing key reads as on. The handler
            // reads the value, flips it, writes it back, then refreshes the icons and the volume.
            bool IsOpen = PlayerPrefs.GetInt("IsOpen", 0) == 0;
            IsOpen = !IsOpen;
            PlayerPrefs.SetInt("IsOpen", IsOpen ? 0 : 1);
            UpdateSoundUI();

            UpdateSound();
        };

        UIEventListener.Get(ChangeLangBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            LangPage.SetActive(!LangPage.activeInHierarchy);
        };

        UIEventListener.Get(RankBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (IsClickBtn)
                return;
            IsClickBtn = true;

            // Leads to LandWnd. Unlike the other menu exits, it passes false as ChangeWnd's last
            // argument.
            MainScreen.ChangeWnd(() =>
            {
                GeneralWnd<MainWnd>.DestroyWnd();
                GeneralWnd<LandWnd>.Create
                    (GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/LandWnd/LandWnd");
                GeneralWnd<LandWnd>.g_Self.ObjShow(true);
            }, null, false);
        };

        UIEventListener.Get(HelpPageWndBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (IsClickBtn)
                return;
            IsClickBtn = true;

            MainScreen.ChangeWnd(() =>
            {
                GeneralWnd<MainWnd>.DestroyWnd();

                // Shows two help pages in turn. Clicking page one replaces it with page two inside
                // a transition. Clicking page two destroys it and recreates MainWnd. HelpPage is
                // reassigned, so the inner Destroy removes page two.
                GameObject HelpPage = Instantiate(Resources.Load("ResGUI/PlayWnd/HelpPage01") as GameObject, GeneralWnd<MainScreen>.g_Self.transform);
                HelpPage.SetActive(true);
                UIEventListener.Get(HelpPage).onClick = () =>
                {
                    MainScreen.ChangeWnd(() =>
                    {
                        Destroy(HelpPage);
                        HelpPage = Instantiate(Resources.Load("ResGUI/PlayWnd/HelpPage02") as GameObject, GeneralWnd<MainScreen>.g_Self.transform);
                        HelpPage.SetActive(true);
                        UIEventListener.Get(HelpPage).onClick = () =>
                        {
                            MainScreen.ChangeWnd(() =>
                            {
                                Destroy(HelpPage);
                                
                                GeneralWnd<MainWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                                GeneralWnd<MainWnd>.g_Self.ObjShow(true);
                            }, null, true);
                        };
                    }, null, true);
                };
            }, null, true);
        };

        UIEventListener.Get(ContactUs).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonPlay");
            Application.OpenURL(ContactUsURL);
        };

        UIEventListener.Get(PlayBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonPlay");
            if (IsClickBtn)
                return;
            IsClickBtn = true;

            // The first callback only destroys the menu, and the second calls ReadyToStart, so
            // PlayWnd must already exist: it is not created here.
            MainScreen.ChangeWnd(() =>
            {
                GeneralWnd<MainWnd>.DestroyWnd();
            }, () =>
            {
                GeneralWnd<PlayWnd>.g_Self.ReadyToStart();
            }, true);
        };

        UIEventListener.Get(SelectCharacterBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (IsClickBtn)
                return;
            IsClickBtn = true;

            MainScreen.ChangeWnd(() =>
            {
                GeneralWnd<MainWnd>.DestroyWnd();
                GeneralWnd<SelectCharacterWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/SelectCharacterWnd/SelectCharacterWnd");
                GeneralWnd<SelectCharacterWnd>.g_Self.ObjShow(true);
            }, null, true);
        };

        UIEventListener.Get(ShopWndBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (IsClickBtn)
                return;
            IsClickBtn = true;

            MainScreen.ChangeWnd(() =>
            {
                GeneralWnd<MainWnd>.DestroyWnd();
                // Only ShopWnd gets an extra position argument here, (0, 0, 1).
                GeneralWnd<ShopWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/ShopWnd/ShopWnd", new Vector3(0, 0, 1));
                GeneralWnd<ShopWnd>.g_Self.ObjShow(true);
            }, null, true);
        };
    }

    /// <summary>
    /// Reapplies the saved setting: both the AudioManager source and the global AudioListener get
    /// 0.75 when on and 0 when off. Returns whether sound is on.
    /// </summary>
    public static bool UpdateSound()
    {
        bool IsOpen = PlayerPrefs.GetInt("IsOpen", 0) == 0;
        GeneralWnd<AudioManager>.g_Self.audio.volume = IsOpen ? 0.75f : 0;
        AudioListener.volume = IsOpen ? 0.75f : 0;
        return IsOpen;
    }

    private void UpdateSoundUI()
    {
        // Shows exactly one of the two sound icons to match the saved setting.
        bool IsOpen = PlayerPrefs.GetInt("IsOpen", 0) == 0;
        SoundOn.SetActive(IsOpen);
        SoundOff.SetActive(!IsOpen);
    }
}
