/*
 * Builds the land screen. LandWnd picks one of several Land prefabs, remembered by index in
 * PlayerPrefs, and instantiates it under LandTransform. It then wires the scene buttons and the
 * capture, reward-key and return controls. Each Land lets the player pan and zoom its LandTarget
 * with keys or touches, and keeps the pan inside limits that grow with the zoom. Its Locker slots
 * read and write per-land unlock flags in GData.g_PlayerData.LandCol, spend account keys through a
 * TipWnd confirm, and then play a chained countdown animation. LandBtn decides from the number of
 * owned characters whether a land can be picked.
 */
using BT.Network.Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 場景物件
/// </summary>
public class Land : GeneralObj
{
    /// <summary>
    /// Set by LandWnd right after instantiation; Ini uses it to look up or create this land's
    /// LandData.
    /// </summary>
    [HideInInspector]
    public uint LandID;
    /// <summary>
    /// One entry per unlockable slot; the index matches the position in LandData.UnLockRecord, so
    /// reordering the array changes which saved flag each slot reads.
    /// </summary>
    public Locker[] LockerCol = new Locker[] { };
    [Header("放到最大的時候往左的極限值")]
    public float LeftLimit;
    [Header("放到最大的時候往右的極限值")]
    public float RightLimit;
    [Header("放到最大的時候往上的極限值")]
    public float UpLimit;
    [Header("放到最大的時候往下的極限值")]
    public float DownLimit;
    public Transform LandTarget;
    Vector3 Pos;
    /// <summary>
    /// Finger positions from the last frame that had two touches; the pinch check compares the
    /// current pair against them.
    /// </summary>
    Vector3 LastTouchPos1;
    Vector3 LastTouchPos2;
    /// <summary>
    /// Current zoom, kept between 1 and SizeMax by ChangeSize; at 1 every pan limit is zero, so
    /// LandTarget is held at local position zero.
    /// </summary>
    float Size = 1;
    [Header("滑動速度參數")]
    public float MoveSpeed = 1;
    [Header("Size變化速度參數")]
    public float SizeSpeed = 0.05f;
    [Header("Scale的最大值(最小固定1)")]
    public float SizeMax = 2;
    void Start()
    {
        Pos = LandTarget.transform.localPosition;
    }
    /// <summary>
    /// Pans LandTarget by delta and clamps the result to the zoom-scaled limits; it is also called
    /// with zero after a size change to re-clamp.
    /// </summary>
    public void Move(Vector3 delta)
    {
        Vector3 Pos = LandTarget.transform.localPosition;

        // Scaling by Size - 1 makes panning stronger as zoom grows and turns it off entirely at
        // Size 1.
        Pos += delta * (Size - 1);
        // Example: LeftLimit -100 and RightLimit 100 at Size 1.5 give an allowed x range of -50 to
        // 50.
        float LimitX1 = LeftLimit * (Size - 1);
        float LimitX2 = RightLimit * (Size - 1);
        float LimitY1 = UpLimit * (Size - 1);
        float LimitY2 = DownLimit * (Size - 1);
        // RightLimit and UpLimit act as upper bounds and LeftLimit and DownLimit as lower bounds;
        // the else-if means only one side of each axis is clamped per call.
        if (Pos.x > LimitX2)
        {
            Pos.x = LimitX2;
        }
        else if (Pos.x < LimitX1)
        {
            Pos.x = LimitX1;
        }
        if (Pos.y > LimitY1)
        {
            Pos.y = LimitY1;
        }
        else if (Pos.y < LimitY2)
        {
            Pos.y = LimitY2;
        }
        LandTarget.transform.localPosition = Pos;
    }
    /// <summary>
    /// Steps the zoom by SizeSpeed and clamps it to the range 1 to SizeMax, e.g. 1.98 + 0.05 = 2.03
    /// becomes 2 with SizeMax 2; z scale stays 1.
    /// </summary>
    public void ChangeSize(bool IsLarge)
    {
        if (IsLarge)
        {
            Size += SizeSpeed;
            if (Size > SizeMax)
            {
                Size = SizeMax;
            }
        }
        else
        {
            Size -= SizeSpeed;
            if (Size < 1)
            {
                Size = 1;
            }
        }
        LandTarget.transform.localScale = new Vector3(Size, Size, 1.0f);
        // Re-clamps the current position to the limits of the new size; shrinking to 1 snaps
        // LandTarget back to zero.
        Move(Vector3.zero);
    }
    void Update()
    {
        
        #region mouse setting
        // Keys act on every frame they are held, so zoom and pan speed follow the frame rate.
        if (Input.GetKey(KeyCode.L))
        {
            ChangeSize(true);
        }
        if (Input.GetKey(KeyCode.S))
        {
            ChangeSize(false);
        }
        // Opposite arrows cancel out, e.g. Left plus Right gives zero x.
        if (Input.GetKey(KeyCode.LeftArrow) | Input.GetKey(KeyCode.RightArrow) | Input.GetKey(KeyCode.UpArrow) | Input.GetKey(KeyCode.DownArrow))
        {
            Vector3 delta = Vector3.zero;
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                delta -= new Vector3(MoveSpeed, 0.0f);
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                delta += new Vector3(MoveSpeed, 0.0f);
            }
            if (Input.GetKey(KeyCode.UpArrow))
            {
                delta += new Vector3(0.0f, MoveSpeed);
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                delta -= new Vector3(0.0f, MoveSpeed);
            }
            Move(delta);
        }
        #endregion

        #region touch setting  
        int touchCount = Input.touchCount;
        if (touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // A single moving finger pans using the Mouse X and Mouse Y axis deltas, not the
                // touch's own delta.
                float x = Input.GetAxis("Mouse X") * MoveSpeed;
                float y = Input.GetAxis("Mouse Y") * MoveSpeed;
                Move(new Vector3(x, y));
            }
        }
        else if (touchCount == 2)
        {
            Vector2 pos1 = Input.GetTouch(0).position;
            Vector2 pos2 = Input.GetTouch(1).position;

            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                // s1 is the previous pair's distance. A frame where s2 is not larger shrinks the
                // land, e.g. 200 to 180 pixels zooms out one SizeSpeed step, and each moving frame
                // gives exactly one step however far the fingers moved.
                float s1 = Vector3.Distance(LastTouchPos1, LastTouchPos2);
                float s2 = Vector3.Distance(pos1, pos2);
                ChangeSize(s2 > s1);
            }
            // Stored on every two-touch frame, moved or not, so the next comparison is against the
            // latest pair.
            LastTouchPos1 = pos1;
            LastTouchPos2 = pos2;
        }
        #endregion

    }
    /// <summary>
    /// Loads or creates this land's unlock record, shows each locker in its saved state, and wires
    /// each locker's click to the key-spending unlock flow.
    /// </summary>
    protected override void Ini()
    {
        base.Ini();
        var LandData = GData.g_PlayerData.LandCol.GetData(LandID);
        // A land seen for the first time gets a record with one false flag per locker, saved
        // immediately.
        if (LandData == null)
        {
            LandData = new LandData();
            LandData.LandID = LandID;
            LandData.UnLockRecord = new bool[LockerCol.Length];
            for (int i = 0; i < LockerCol.Length; i++)
            {
                LandData.UnLockRecord[i] = false;
            }
            GData.g_PlayerData.LandCol.UpdateData(LandData);
        }

        for (int i = 0; i < LockerCol.Length; i++)
        {
            // Copy of the loop index for the closures; a for variable is shared across iterations
            // and would read LockerCol.Length when a click runs.
            int TempI = i;
            var Current = LockerCol[i];
            // Unlocked slots show LockObj and hide the locker itself; locked slots do the reverse.
            Current.LockObj.SetActive(LandData.UnLockRecord[i]);
            Current.gameObject.SetActive(!LandData.UnLockRecord[i]);

            UIEventListener.Get(Current.Event).onClick = delegate
            {
                // IsActioning blocks repeat taps while a tip or unlock animation is open; it is
                // cleared by the tip's ObjCol[0] button or at the end of the animation.
                if (Current.IsActioning)
                {
                    return;
                }
                Current.IsActioning = true;
                var AccountData = GData.g_PlayerData.GetAccount();
                // With too few keys, the TipKey window opens with an empty confirm callback and
                // shows the required count as "x N".
                if (AccountData.KeyNum < Current.UnLockNeedKeyNum)
                {
                    TipWnd.CreateTipWnd("ResGUI/Unit/TipKey", GeneralWnd<LandWnd>.g_Self.transform, Vector3.zero, delegate
                      {
                      }, "x " + Current.UnLockNeedKeyNum);
                    UIEventListener.Get(GeneralWnd<TipWnd>.g_Self.ObjCol[0]).onClick = delegate
                    {
                        Current.IsActioning = false;
                        GeneralWnd<TipWnd>.DestroyWnd();
                    };
                    GeneralWnd<TipWnd>.g_Self.ObjCol[1].SetActive(true);
                    GeneralWnd<TipWnd>.g_Self.ObjCol[2].SetActive(false);
                }
                else
                {

                    TipWnd.CreateTipWnd("ResGUI/Unit/TipKey", GeneralWnd<LandWnd>.g_Self.transform, Vector3.zero, delegate
                    {
                        // Keys are deducted and the flag set before any animation runs, and
                        // LandData is fetched again so the update uses the record currently stored
                        // for this LandID.
                        AccountData.KeyNum -= Current.UnLockNeedKeyNum;
                        LandData = GData.g_PlayerData.LandCol.GetData(LandID);
                        LandData.UnLockRecord[TempI] = true;
                        GData.g_PlayerData.LandCol.UpdateData(LandData);
                        GData.g_PlayerData.UpdateData(AccountData);
                        // After the particle prefab loads: show Effect, wait 1 s, start
                        // BoxAnimation and spawn the particles under this Land, wait 1 s, hide the
                        // locker and show LockObj, wait 0.5 s, then finish.
                        ResourcesLoadManager.LoadAsync("Particles/PA_CharacterOpen", delegate (UnityEngine.Object obj)
                        {
                            Current.Effect.SetActive(true);
                            GeneralWnd<AudioManager>.g_Self.PlaySound("BoxCharge");
                            Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, 1.0f, delegate
                            {
                                Current.BoxAnimation.enabled = true;
                                GameObject ParticlesObj = Instantiate(obj as GameObject, transform);
                                ParticlesObj.transform.localPosition = Vector3.zero;

                                GeneralWnd<AudioManager>.g_Self.PlaySound("Game_NewCharacter");
                                Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, 1.0f, delegate
                                {
                                    Current.gameObject.SetActive(false);
                                    // LockObj starts at scale zero so the per-tick callback below
                                    // can drive its scale.
                                    Current.LockObj.transform.localScale = Vector3.zero;
                                    Current.LockObj.SetActive(true);
                                    var CurrentTransform = Current.LockObj.transform;
                                    Countdown.Set(GeneralWnd<GameMainObj>.g_Self.gameObject, 0.5f, delegate
                                    {
                                        CurrentTransform.localScale = Vector3.one;
                                        Current.IsActioning = false;
                                        // Refreshes the LandWnd key label from the stored account
                                        // data after the deduction.
                                        GeneralWnd<LandWnd>.g_Self.KeyNum.text = "x " + GData.g_PlayerData.AccountData.KeyNum;
                                    }, delegate (Countdown countdown)
                                    {
                                        // Scale factor from Lerp(1, 0, t), where t is m_lRTime
                                        // divided by 5,000,000; the finish callback then forces
                                        // scale one.
                                        float s = TalvoviaTool.Lerp(1, 0, ((float)countdown.m_lRTime) / ((float)1000 * 1000 * 5));
                                        CurrentTransform.localScale = Vector3.one * s;
                                    });
                                });
                            });
                        });
                    }, "x " + Current.UnLockNeedKeyNum);
                    // ObjCol[0] of the current TipWnd acts as cancel in both branches, releasing
                    // IsActioning.
                    UIEventListener.Get(GeneralWnd<TipWnd>.g_Self.ObjCol[0]).onClick = delegate
                    {
                        Current.IsActioning = false;
                        GeneralWnd<TipWnd>.DestroyWnd();
                    };
                    // ObjCol[1] and ObjCol[2] are toggled the opposite way from the
                    // not-enough-keys branch.
                    GeneralWnd<TipWnd>.g_Self.ObjCol[1].SetActive(false);
                    GeneralWnd<TipWnd>.g_Self.ObjCol[2].SetActive(true);
                }
            };
        }
    }
}
/// <summary>
/// 場景解鎖位置
/// </summary>
public class Locker : MonoBehaviour
{
    public Animation BoxAnimation;
    /// <summary>
    /// Keys spent to open this slot; compared with AccountData.KeyNum and deducted on confirm.
    /// </summary>
    public int UnLockNeedKeyNum = 1;
    public GameObject LockObj;
    [HideInInspector]
    public bool IsActioning;
    /// <summary>
    /// Object whose click starts the unlock flow.
    /// </summary>
    public GameObject Event;
    public GameObject Effect;
}

/// <summary>
/// 場景按鈕
/// </summary>
public class LandBtn : GeneralObj
{
    /// <summary>
    /// Minimum number of owned characters needed; 0 makes the button always unlocked.
    /// </summary>
    public int CharacterNum;
    /// <summary>
    /// Land prefab that LandWnd instantiates when this button is picked.
    /// </summary>
    public Land LandResources;
    public GameObject Normal;
    public GameObject Gray;
    public Sprite TipSprite;
    protected override void Ini()
    {
        base.Ini();
        // The state is read once here, so the Normal or Gray look reflects the character count at
        // initialisation.
        if (IsUnLock)
        {
            Normal.SetActive(true);
            Gray.SetActive(false);
        }
        else
        {
            Normal.SetActive(false);
            Gray.SetActive(true);
        }
    }
    /// <summary>
    /// 確認場景地板是否解鎖
    /// </summary>
    public bool IsUnLock
    {
        get
        {
            // Compares with CharacterCol.Col.Count, e.g. 4 owned characters unlock buttons with
            // CharacterNum up to 4.
            return GData.g_PlayerData.CharacterCol.Col.Count >= CharacterNum;
        }
    }
}
/// <summary>
/// Window that owns the current Land, the slide-out scene menu, photo capture and sharing, and the
/// reward-ad key button.
/// </summary>
public class LandWnd : GeneralWnd<LandWnd>
{
    /// <summary>
    /// 場景按鈕
    /// </summary>
    public LandBtn[] LandBtnCol = new LandBtn[] { };
    public GameObject SelectSceneBtn;
    public GameObject ReturnBtn;
    public GameObject CaptureBtn;
    public GameObject CaptureHide;
    public GameObject Photo;
    public GameObject ShareBtn;
    public GameObject CloseBtn;
    public GameObject RewardKey;
    public Text KeyNum;
    public Transform LandTransform;
    /// <summary>
    /// Duration passed to Countdown.Set for the menu slide, and also the divisor that turns
    /// m_lRTime into a fraction.
    /// </summary>
    public long MoveTime = 5000 * 1000;
    /// <summary>
    /// Parallel to LandBtnCol: LandID[i] is the id given to the Land built from LandBtnCol[i], so
    /// both arrays need the same length.
    /// </summary>
    public uint[] LandID = new uint[] { };
    Land Land;
    /// <summary>
    /// Spread-out positions of the scene buttons, captured in Ini before the buttons are stacked at
    /// zero.
    /// </summary>
    Vector3[] LandBtnPos;
    public Image ShareTexture;
    public Image Alpha;
    [Header("拍照延遲")]
    public float CaptureDelayTime;
    public Texture2D Noise;
    /// <summary>
    /// IsMoving blocks toggles while buttons slide; IsIn is true while the buttons are spread out.
    /// </summary>
    bool IsMoving;
    bool IsIn;
    protected override void CloseObj()
    {
    }

    protected override void RefreshObj()
    {
    }
    protected override void Ini()
    {

        // A result outside 1 to 3 leaves the BGM unchanged.
        switch (BT.Utility.GetRandomInt(1, 3))
        {
            case 1:
                GeneralWnd<AudioManager>.g_Self.PlayBGM("BGM_SillyFun");
                break;
            case 2:
                GeneralWnd<AudioManager>.g_Self.PlayBGM("BGM_FeelEasy");
                break;
            case 3:
                GeneralWnd<AudioManager>.g_Self.PlayBGM("BGM_Lively");
                break;
        }
        base.Ini();

        AnimalController.ReLoad();
        // Local flag shared by the closures below; it blocks a second ad request until the ad
        // callback returns.
        bool IsClickAD = false;
        UIEventListener.Get(RewardKey).onClick = delegate
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (IsClickAD)
            {
                return;
            }
            IsClickAD = true;
            // A CallBackManager is added to GameMainObj for each ad request, and the result is
            // applied inside its Finish callback.
            CallBackManager cm = GeneralWnd<GameMainObj>.g_Self.gameObject.AddComponent<CallBackManager>();
            AdvertisementManager.ShowRewardAd((isDisplay, isSuccess) =>
            {
                IsClickAD = false;
                cm.Finish(delegate ()
                {
                    MainWnd.UpdateSound();
                    // Only a displayed and successful ad grants one key, which is saved and shown
                    // at once; a displayed but failed ad gives nothing, and an ad that was not
                    // shown opens the TipAds notice, closed by tapping it.
                    if (isDisplay)
                    {
                        if (isSuccess)
                        {
                            var AccountData = GData.g_PlayerData.GetAccount();
                            AccountData.KeyNum += 1;
                            GData.g_PlayerData.UpdateData(AccountData);
                            GeneralWnd<LandWnd>.g_Self.KeyNum.text = "x " + AccountData.KeyNum;
                            GeneralWnd<AudioManager>.g_Self.PlaySound("KeyGet");
                        }
                    }
                    else
                    {
                        GameObject TipAds = Instantiate(Resources.Load("ResGUI/Unit/TipAds") as GameObject, GeneralWnd<MainScreen>.g_Self.transform);
                        TipAds.SetActive(true);
                        UIEventListener.Get(TipAds).onClick = delegate
                        {
                            Destroy(TipAds);
                        };
                    }
                });
            });
        };

        // The flag is set before the tip is created, so the first-visit tip shows once per
        // PlayerPrefs store even if it is never tapped.
        if (PlayerPrefs.GetInt("IsFirstLand", 0) == 0)
        {
            PlayerPrefs.SetInt("IsFirstLand", 1);
            GameObject TipLand = Instantiate(Resources.Load("ResGUI/Unit/TipLand") as GameObject, GeneralWnd<MainScreen>.g_Self.transform);
            TipLand.SetActive(true);
            UIEventListener.Get(TipLand).onClick = delegate
            {
                Destroy(TipLand);
            };
        }
        // LastLand indexes both LandBtnCol and LandID; the default 0 picks the first land.
        int Num = PlayerPrefs.GetInt("LastLand", 0);
        LandBtn Current = LandBtnCol[Num];
        Land = Instantiate(Current.LandResources, LandTransform);
        // LandID is set before ObjShow(true) shows the land.
        Land.LandID = LandID[Num];
        Land.ObjShow(true);

        LandBtnPos = new Vector3[LandBtnCol.Length];

        for (int i = 0; i < LandBtnCol.Length; i++)
        {
            int TempI = i;
            LandBtn btn = LandBtnCol[i];
            uint CurrentLandID = LandID[i];
            // Each button's designed position is saved and the button is then stacked at zero;
            // ObjShow(false) at the end of the loop leaves it hidden until the menu opens.
            LandBtnPos[i] = btn.transform.localPosition;
            btn.ObjShow(true);
            btn.transform.localPosition = Vector3.zero;
            UIEventListener.Get(btn.gameObject).onClick = delegate
            {
                GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
                // Current is a local captured by every button closure, so updating it after a
                // switch affects all buttons.
                if (Current == btn)
                {
                    return;
                }
                else if (btn.IsUnLock)
                {
                    // Collapses the menu first; if a slide is still running the toggle is skipped,
                    // but the land still switches.
                    OpenCloseSelectSceneBtn();
                    if (Land != null)
                    {
                        Destroy(Land.gameObject);
                    }
                    AnimalController.ReLoad();
                    // The chosen index is saved so the next visit opens this land.
                    PlayerPrefs.SetInt("LastLand", TempI);
                    Land = Instantiate(btn.LandResources, LandTransform);
                    Land.LandID = CurrentLandID;
                    Land.ObjShow(true);
                    Current = btn;
                }
                else
                {
                    // For a locked land, the tip text is string 1020 filled with the owned
                    // character count and the button's CharacterNum.
                    TipWnd.CreateTipWnd("ResGUI/Unit/TipNewScene", transform, Vector3.zero, delegate
                    {
                    }, GameDataReader._STRINGDATA_.GetString(1020, GData.g_PlayerData.CharacterCol.Col.Count, btn.CharacterNum));
                    GeneralWnd<TipWnd>.g_Self.PicCol[0].sprite = btn.TipSprite;
                }
            };
            btn.ObjShow(false);
        }
        UIEventListener.Get(ReturnBtn).onClick = delegate
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
            // The first callback runs while the screen is covered, clearing all windows and
            // creating MainWnd; the second creates PlayWnd after the transition.
            MainScreen.ChangeWnd(delegate
            {
                MainScreen.CloseWnd();
                GeneralWnd<MainWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                GeneralWnd<MainWnd>.g_Self.ObjShow(true);

            }, delegate
            {

                GeneralWnd<PlayWnd>.Create(GeneralWnd<GameMainObj>.g_Self.transform, "ResGUI/PlayWnd/PlayWnd");
                GeneralWnd<PlayWnd>.g_Self.ObjShow(true);
            }, true);
        };
        KeyNum.text = "x " + GData.g_PlayerData.AccountData.KeyNum;
        UIEventListener.Get(SelectSceneBtn).onClick = delegate
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            OpenCloseSelectSceneBtn();
        };
        UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
        // Overlay fade over 1.5 s: each tick sets Alpha's alpha from Lerp(0, 2, m_lRTime /
        // 15,000,000); at the end the overlay is cleared and PlayWnd destroyed.
        Countdown.Set(gameObject, 1.5f, delegate
        {
            Alpha.color = new Color(0, 0, 0, 0);
            GeneralWnd<PlayWnd>.DestroyWnd();
        }, delegate (Countdown ct)
        {
            Alpha.color = new Color(0, 0, 0, TalvoviaTool.Lerp(0, 2, ((float)ct.m_lRTime) / (10000 * 1000 * 1.5f)));
        });
    }
    /// <summary>
    /// Toggles the scene menu between stacked and spread out by sliding every button between zero
    /// and its saved position.
    /// </summary>
    void OpenCloseSelectSceneBtn()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
        if (IsMoving)
        {
            return;
        }
        IsMoving = true;
        IsIn = !IsIn;
        for (int i = 0; i < LandBtnCol.Length; i++)
        {
            LandBtn btn = LandBtnCol[i];
            if (IsIn)
            {
                btn.ObjShow(true);
            }
            Vector3 From;
            Vector3 To;
            if (IsIn)
            {
                From = Vector3.zero;
                To = LandBtnPos[i];
            }
            else
            {
                From = LandBtnPos[i];
                To = Vector3.zero;
            }

            // Each button gets its own countdown; whichever finishes first clears IsMoving, and
            // collapsed buttons are hidden on finish.
            Countdown.Set(btn.gameObject, MoveTime, delegate
          {
              IsMoving = false;
              if (!IsIn)
              {
                  btn.ObjShow(false);
              }
          }, delegate (Countdown countdown)
          {
              // s is remaining time over MoveTime, so Lerp(To, From, s) runs from From at s = 1 to
              // To at s = 0; with MoveTime 5,000,000 and m_lRTime 2,500,000 the button is halfway.
              float s = (float)(countdown.m_lRTime) / (float)(MoveTime);
              btn.transform.localPosition = Vector3.Lerp(To, From, s);
          });
        }
    }
    /// <summary>
    /// Takes a screenshot after CaptureDelayTime, plays the capture effect into ShareTexture, then
    /// offers Share or Close.
    /// </summary>
    void CaptureEvent()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("CameraShutter");
        // Unhooked so further taps do nothing until Share or Close re-attaches CaptureEvent.
        UIEventListener.Get(CaptureBtn).onClick = null;
        // CaptureHide is hidden for the capture and shown again in the callback.
        CaptureHide.SetActive(false);
        // Capture area from the origin, Screen.width - 1 by Screen.height - 1.
        Rect r = new Rect(0, 0, Screen.width - 1, Screen.height - 1);
        StartCoroutine(TalvoviaTool.CaptureByRect(CaptureDelayTime, r, delegate (Texture2D texture2D)
        {
            CaptureHide.SetActive(true);
            Photo.SetActive(true);
            StartCoroutine(ShowRoom.CaptureEffect(ShareTexture, Noise, texture2D, delegate
            {
                UIEventListener.Get(ShareBtn).onClick = delegate
                {
                    // Saves the captured texture to a file and passes its path to the share call
                    // with empty text arguments.
                    string filePath = TalvoviaTool.SaveImage(texture2D);
                    TalvoviaTool.ShareImage(filePath, string.Empty, string.Empty, string.Empty);
                    GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
                    Photo.SetActive(false);
                    UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
                };
                UIEventListener.Get(CloseBtn).onClick = delegate
                {
                    GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
                    Photo.SetActive(false);
                    UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
                };
            }));
        }));
    }
}
