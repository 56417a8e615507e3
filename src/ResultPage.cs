/*
 * Runs the end-of-run results screen. Opening it counts the death, loads the current character's
 * head and starts StartShow. StartShow animates the distance, applies the score, coin and
 * milestone rewards to the account and saves it, then passes the list of milestone steps to
 * StartShowTargetReward. That coroutine plays ShowTargetReward for each step in order, filling the
 * progress bar and opening a reward box when a milestone pays out, and only afterwards wires the
 * key, replay and ranking buttons. A separate capture flow takes a screenshot for sharing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using GameDataReader;

using BT;
using BT.Network.Protocols;
using DEFINE;

public class ResultPage : GeneralWnd<ResultPage>
{
    [Header("Title圖片")]
    public Sprite[] TitleResources = new Sprite[0];
    [Header("拍照延遲")]
    public float CaptureDelayTime;

    [Header("禮物箱初始位置")]
    public Vector3 BoxDefaultPos = new Vector3(406, 63, 0);
    [Header("禮物箱移動後位置")]
    public Vector3 BoxEndPos = new Vector3(0, 63, 0);
    [Header("禮物箱移動速度")]
    public float BoxSpeed = 0.01f;
    [Header("禮物箱大小變換最大值")]
    public Vector2 BoxScaleMax;
    [Header("禮物箱大小變換最小值")]
    public Vector2 BoxScaleMin;
    [Header("禮物箱大小變換時間")]
    public float BoxScaleTime = 1;

    public Text SnakeCountText;
    public Text RewardCoinText;
    public Text RankPoints;
    public Text TargetLv;
    public Text TargetPoint;
    public Text RKPoint;
    public Text GetCoinNum;
    public Text Distance;
    public Text BestDistance;
    public Image ShareTexture;
    public Image TitleImage;
    public Texture2D Noise;

    public GameObject SnakeRecord;
    public GameObject RePlayBtn;
    public GameObject NewRecordTag;
    public GameObject RateBtn;
    public GameObject RankBtn;
    public GameObject RewardRow;
    public GameObject HeadTransform;
    public GameObject CaptureHide;
    public GameObject Photo;
    public GameObject ShareBtn;
    public GameObject CloseBtn;
    public GameObject CaptureBtn;
    public GameObject Effect;
    public GameObject GetCoinObj;
    public GameObject KeyButton;

    public RectTransform Bar;
    public RectTransform Box;

    public Transform CoinFlyTarget;
    public Transform CharacterTransform;
    bool IsReadyRePlay = false;

    /// <summary>
    /// Static, so it counts result screens across the whole session; the replay handler uses it to
    /// show an interstitial ad on every fifth one.
    /// </summary>
    private static int DieTimes = 0;

    protected override void Ini()
    {
        base.Ini();

        DieTimes++;

        KeyButton.SetActive(SnakeEventManager.IsGetKey);

        BTUITools.LangImage(TitleImage, TitleResources);

        GeneralWnd<PlayWnd>.g_Self.DoublePoints.SetActive(false);

        UIEventListener.Get(RateBtn).onClick = () =>
        {
            if (GeneralWnd<ParameterManager>.g_Self.IsTapTap)
            {
                Application.OpenURL("https://www.taptap.com/app/YOUR_TAPTAP_APP_ID");
            }
            else
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.BRIBETIA.CutieRush");
            }
        };

        // Picks the first character marked in use; its id forms the resource path of the head
        // model.
        CharacterData Data = GData.g_PlayerData.CharacterCol.GetDatas().First(r => r.IsUsing == true);
        ResourcesLoadManager.LoadAsync("Character/" + Data.Xid + "/head", (obj) =>
        {
            GameObject Character = Instantiate(obj as GameObject, HeadTransform.transform);
            Character.transform.localPosition = Vector3.zero;
        });

        UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;

        // The coroutine runs on the GameMainObj instance rather than on this window.
        GeneralWnd<GameMainObj>.g_Self.StartCoroutine(StartShow());
    }

    void CaptureEvent()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("CameraShutter");
        // Clearing the handler blocks a second capture until the share or close button restores
        // it.
        UIEventListener.Get(CaptureBtn).onClick = null;

        // CaptureHide is deactivated before the delayed capture, so it is absent from the image;
        // both buttons below reactivate it.
        CaptureHide.SetActive(false);
        // The capture rectangle covers the screen less one pixel on each far edge, e.g. 1079 by
        // 1919 on a 1080 by 1920 screen.
        Rect R = new Rect(0, 0, Screen.width - 1, Screen.height - 1);
        StartCoroutine(TalvoviaTool.CaptureByRect(CaptureDelayTime, R, (texture2D) =>
        {
            Photo.SetActive(true);

            StartCoroutine(ShowRoom.CaptureEffect(ShareTexture, Noise, texture2D, () =>
           {
               UIEventListener.Get(ShareBtn).onClick = () =>
               {
                   GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
                   CaptureHide.SetActive(true);
                   // The photo is written to a file and that file name is what gets shared.
                   string FileName = TalvoviaTool.SaveImage(texture2D);

                   TalvoviaTool.ShareImage(FileName, string.Empty, string.Empty, string.Empty);

                   Photo.SetActive(false);
                   UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
               };

               UIEventListener.Get(CloseBtn).onClick = () =>
               {
                   GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
                   CaptureHide.SetActive(true);
                   Photo.SetActive(false);

                   UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
               };
           }));
        }));
    }

    protected IEnumerator StartShow()
    {
        NewRecordTag.SetActive(false);
        yield return new WaitForEndOfFrame();

        GeneralWnd<PlayWnd>.g_Self.ControlButton.SetActive(false);

        yield return new WaitForEndOfFrame();

        DB_ACCOUNT_DATA Account = GData.g_PlayerData.GetAccount();
        int MaxSnakeCount = GeneralWnd<PlayWnd>.g_Self.MaxSnakeCount;
        int Distance = (int)GeneralWnd<PlayWnd>.g_Self.Distance;
        // Points scale with the distance and with the snakes beyond the first, doubled during the
        // double-point event; e.g. distance 120 with 4 snakes and doubling gives 120 * 3 * 2 =
        // 720.
        int GP = Distance * (MaxSnakeCount - 1) * (SnakeEventManager.IsDoublePoint ? 2 : 1);
        int BestScore = Account.BestDistance;
        BestDistance.text = _STRINGDATA_.GetString(1000, BestScore);

        // The distance text counts up from 0; all rewards below are applied only in its completion
        // callback.
        BTUITools.UpdateTextEffect(this.Distance, 0, Distance, _STRINGDATA_.GetString(1000), () =>
        {
            RewardRow.SetActive(true);

            if (Distance > BestScore)
            {
                NewRecordTag.SetActive(true);
                BestDistance.text = _STRINGDATA_.GetString(1000, Distance);
                // The new best is written into the account here and saved with it by UpdateData
                // below.
                Account.BestDistance = Distance;
            }
            else
            {
                NewRecordTag.SetActive(false);
            }

            // Points before this run, kept so the bar animation starts from the old total.
            long OldGP = Account.GamePoint;
            Account.GamePoint += GP;

            Rank.Instance.ReportScore(Account.GamePoint, (success) =>
            {
            });

            int[] RPTarget = GeneralWnd<ParameterManager>.g_Self.RPRank;
            // The base coin reward is one SnakeCoin for each snake beyond the first; coin
            // milestones below add to it.
            int RewardCoin = (MaxSnakeCount - 1) * GeneralWnd<ParameterManager>.g_Self.SnakeCoin;

            RankPoints.text = Account.GamePoint.ToString();
            RKPoint.text = SnakeEventManager.IsDoublePoint ? GP + "x2" : GP.ToString();
            SnakeCountText.text = string.Format(_STRINGDATA_.GetString(1002, MaxSnakeCount - 1));
            RewardCoinText.text = string.Format(_STRINGDATA_.GetString(1001, RewardCoin));

            SnakeRecord.SetActive(true);

            // RewardCol and TargetCol are parallel: entry n of each describes the same bar step,
            // and each pass of the loop adds one entry to both.
            List<KeyValuePair<RewardTypeEnum, long>> RewardCol = new List<KeyValuePair<RewardTypeEnum, long>>();
            List<KeyValuePair<int, long>> TargetCol = new List<KeyValuePair<int, long>>();
            List<CharacterData> CharacterCol = new List<CharacterData>();
            // Walks the milestones from the first unclaimed one. Each threshold already reached
            // grants its reward and adds a full step; the loop ends at the first unreached
            // threshold with a step up to the current points, or past the last threshold with a
            // full last step, both without a reward. Example: thresholds 100, 300, 600, start
            // index 0 and 350 points give steps (0,100) and (1,300) with rewards, then (2,350)
            // without, and the saved index becomes 2.
            int i = Account.TargetRewardIndex;
            for (; ; i++)
            {
                if (i > RPTarget.Length - 1)
                {
                    TargetCol.Add(new KeyValuePair<int, long>(RPTarget.Length - 1, RPTarget[RPTarget.Length - 1]));
                    RewardCol.Add(new KeyValuePair<RewardTypeEnum, long>(RewardTypeEnum.None, 0));
                    break;
                }

                if (Account.GamePoint < RPTarget[i])
                {
                    TargetCol.Add(new KeyValuePair<int, long>(i, Account.GamePoint));
                    RewardCol.Add(new KeyValuePair<RewardTypeEnum, long>(RewardTypeEnum.None, 0));
                    break;
                }

                // RewardType and RewardValue are indexed alongside RPRank, one entry per
                // threshold.
                RewardTypeEnum Type = GeneralWnd<ParameterManager>.g_Self.RewardType[i];
                int Value = GeneralWnd<ParameterManager>.g_Self.RewardValue[i];
                RewardCol.Add(new KeyValuePair<RewardTypeEnum, long>(Type, Value));
                TargetCol.Add(new KeyValuePair<int, long>(i, RPTarget[i]));

                switch (Type)
                {
                    case RewardTypeEnum.Character:
                        // For a character reward the value is the character's data id; an id with
                        // no data grants nothing.
                        _CHARACTER_ C = XmlData<uint, _CHARACTER_>.GetData((uint)Value);

                        if (C != null)
                        {
                            CharacterData Character = new CharacterData();

                            Character.Xid = C.id;
                            Character.CharacterName = string.Empty;
                            Character.IsNew = true;

                            CharacterCol.Add(Character);
                        }

                        break;
                    case RewardTypeEnum.Coin:
                        RewardCoin += Value;
                        break;
                }
            }

            GData.g_PlayerData.CharacterCol.UpdateData(CharacterCol.ToArray());
            Account.Money += RewardCoin;
            // Storing i records which milestones are claimed, so later runs start from the first
            // unclaimed one.
            Account.TargetRewardIndex = i;
            GData.g_PlayerData.UpdateData(Account);

            StartCoroutine(StartShowTargetReward(OldGP, RewardCol, TargetCol));
        }, 0.4f);
    }

    IEnumerator StartShowTargetReward(long OldRP, List<KeyValuePair<RewardTypeEnum, long>> RewardCol, List<KeyValuePair<int, long>> TargetCol)
    {
        for (int i = 0; i < RewardCol.Count; i++)
        {
            yield return StartCoroutine(ShowTargetReward(OldRP, RewardCol[i], TargetCol[i]));

            // The next step's bar starts from the value this step ended at.
            OldRP = TargetCol[i].Value;
        }

        // The buttons get their handlers only after every step has played.
        UIEventListener.Get(KeyButton).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            ResultPage.DestroyWnd();
            MainScreen.ChangeWnd(() =>
            {
                LandWnd.Create(MainScreen.g_Self.transform, "ResGUI/LandWnd/LandWnd");
                LandWnd.g_Self.ObjShow(true);
            });
        };

        UIEventListener.Get(RePlayBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            // Blocks repeated taps once a replay has started.
            if (IsReadyRePlay == true)
            {
                return;
            }

            IsReadyRePlay = true;

            // An interstitial is shown only after 300 seconds since startup, on every fifth result
            // screen, and when ads are not removed; e.g. the tenth death after five minutes shows
            // one.
            if (Time.realtimeSinceStartup >= 300 && DieTimes % 5 == 0 && GData.g_PlayerData.GetAccount().RemoveAd == false)
            {
                CallBackManager cm = GeneralWnd<GameMainObj>.g_Self.gameObject.AddComponent<CallBackManager>();
                AdvertisementManager.ShowInterstitialAd((IsDisplay, IsSuccess) =>
                {
                    // Both branches perform the same window change; here it is passed to cm.Finish
                    // inside the ad callback.
                    cm.Finish(() => { MainWnd.UpdateSound(); ResultPage.DestroyWnd(); MainScreen.ChangeWnd(() =>
                    {
                        MainWnd.Create(MainScreen.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                        MainWnd.g_Self.ObjShow(true);
                    }, () =>
                   {
                       PlayWnd.DestroyWnd();
                       PlayWnd.Create(GameMainObj.g_Self.transform, "ResGUI/PlayWnd/PlayWnd");
                       PlayWnd.g_Self.ObjShow(true);
                   }); });
                });
            }
            else
            {
                ResultPage.DestroyWnd();
                MainScreen.ChangeWnd(() =>
                {
                    MainWnd.Create(MainScreen.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                    MainWnd.g_Self.ObjShow(true);
                }, () =>
                     {
                         PlayWnd.DestroyWnd();
                         PlayWnd.Create(GameMainObj.g_Self.transform, "ResGUI/PlayWnd/PlayWnd");
                         PlayWnd.g_Self.ObjShow(true);
                     });
            }
        };

        UIEventListener.Get(RankBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");

            // With a game server the in-game ranking window opens; otherwise the platform
            // leaderboard is shown, with a tip if it fails to open.
            if (GeneralWnd<GameMainObj>.g_Self.UseServer)
            {
                RankWnd.Create(MainScreen.g_Self.transform, "ResGUI/PlayWnd/RankWnd");
                RankWnd.g_Self.ObjShow(true);
            }
            else
            {
                Rank.Instance.ShowLeaderboardUI((success) =>
                {
                    if (!success)
                    {
                        TipWnd.CreateTipWnd(transform, new Vector3(0, 0, -2000f), () => { }, _STRINGDATA_.GetString(10200));
                    }
                });
            }
        };
    }

    IEnumerator ShowTargetReward(long OldRP, KeyValuePair<RewardTypeEnum, long> Reward, KeyValuePair<int, long> Target)
    {
        // range is the threshold of this step's milestone and PreRank the threshold before it, or
        // 0 for the first milestone.
        int range = GeneralWnd<ParameterManager>.g_Self.RPRank[Target.Key];
        int PreRank = Target.Key == 0 ? 0 : GeneralWnd<ParameterManager>.g_Self.RPRank[Target.Key - 1];
        TargetPoint.text = range.ToString();

        // Before animating, the bar is set to the starting fraction of range, mapped between
        // widths 0 and 1310.
        Bar.sizeDelta = new Vector2(TalvoviaTool.Lerp(0, 1310, (float)OldRP / (float)range), Bar.sizeDelta.y);

        // Step is one hundredth of the gap between this target and the previous one; example:
        // targets 1000 and 3000 give a step of 20. A gap under 100 steps by 1.
        int delta = System.Math.Max(1, (int)((GeneralWnd<ParameterManager>.g_Self.RPRank[Target.Key] - PreRank) / 100.0f));

        while (true)
        {
            // Advances by delta each frame but never past the step's end value.
            if ((OldRP + delta) <= Target.Value)
            {
                OldRP += delta;
            }
            else
            {
                OldRP = Target.Value;
            }


            float v = (float)OldRP / (float)range;

            float x = TalvoviaTool.Lerp(0, 1310, v);
            Bar.sizeDelta = new Vector2(x, Bar.sizeDelta.y);
            // The effect follows the tip of the bar.
            Effect.transform.localPosition = new Vector3(x, 0, 0);

            yield return new WaitForEndOfFrame();

            // Stops when the bar is full or the step's end value is reached, whichever comes
            // first.
            if (v >= 1)
            {
                break;
            }

            if (OldRP == Target.Value)
            {
                break;
            }
        }

        // Only steps that granted a reward play the box sequence.
        if (Reward.Key != RewardTypeEnum.None)
        {
            float v = 0;

            while (true)
            {
                // The position advances by BoxSpeed each frame, so the default 0.01 takes about
                // 100 frames to arrive.
                v += BoxSpeed;
                Box.localPosition = Vector3.Lerp(BoxDefaultPos, BoxEndPos, v);
                yield return new WaitForEndOfFrame();

                if (v >= 1)
                {
                    break;
                }
            }

            v = 0;
            Box.localPosition = BoxEndPos;

            GeneralWnd<AudioManager>.g_Self.PlaySound("BoxCharge");
            // For BoxScaleTime seconds the box takes a random size between the minimum and maximum
            // on each frame.
            while (v < BoxScaleTime)
            {
                v += Time.deltaTime;
                Box.sizeDelta = new Vector2(Utility.GetRandomFloat(BoxScaleMax.x, BoxScaleMin.x), Utility.GetRandomFloat(BoxScaleMax.y, BoxScaleMin.y));

                yield return new WaitForEndOfFrame();
            }

            // Set by the 3-second countdown started in the load callback; the coroutine polls it
            // each frame, so it also waits for the asynchronous load.
            bool IsFinish = false;
            List<GameObject> RewardObjs = new List<GameObject>();
            ResourcesLoadManager.LoadAsync("Particles/PA_CharacterOpen", (obj) =>
            {
                Box.sizeDelta = new Vector3(300, 300);
                GameObject Particle = Instantiate(obj as GameObject, Box.transform.parent);
                Particle.transform.localPosition = Box.localPosition;

                // The box returns to its start position for the next step while the particle stays
                // where the box opened.
                Box.localPosition = BoxDefaultPos;


                switch (Reward.Key)
                {
                    case RewardTypeEnum.Character:
                        // The reward value is the character id, used as the folder of its body
                        // model.
                        ResourcesLoadManager.LoadAsync("Character/" + Reward.Value + "/body", (characterObj) =>
                        {
                            GameObject Character = Instantiate(characterObj, CharacterTransform) as GameObject;
                            Character.GetComponentInChildren<Animator>().SetInteger("animation", 4);

                            RewardObjs.Add(Character);
                        });
                        break;
                    case RewardTypeEnum.Coin:
                        GetCoinObj.SetActive(true);
                        GetCoinNum.text = "+ " + Reward.Value;

                        GetCoinEffect GetCoinEffect = GetCoinEffect.Create("Coin/CoinEffect", Box.transform.parent);
                        GetCoinEffect.transform.localPosition = new Vector3(0, 0, -500);
                        GetCoinEffect.StartShow(CoinFlyTarget);
                        RewardObjs.Add(GetCoinEffect.gameObject);
                        break;
                }

                Countdown.Set(gameObject, 3f, () => { IsFinish = true; });
            });

            while (IsFinish == false)
            {
                yield return new WaitForEndOfFrame();
            }

            GetCoinObj.SetActive(false);
            // Removes the shown reward objects before the next step plays.
            TalvoviaTool.ClearGameObj(RewardObjs);
        }
    }
}
