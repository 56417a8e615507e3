/*
 * Runs the play screen of a five-lane endless runner: it loads floor and obstacle prefabs for each
 * style, builds rows of road, scrolls them every frame and replaces rows that leave the view. Ini
 * seeds the counters and starts the loads. The load callback that finishes last starts IniRow,
 * which lays out the first rows. ReadyToStart resets the run flags and plays the Ready/GO
 * sequence, which ends by setting IsStart. CreateRow uses several per-row countdowns (free rows,
 * shop, style change, snake head, key) to decide whether a row is empty, holds a shop, or holds an
 * obstacle with a trail of coins. Each Update runs SnakeControll, then MoveCaculate, then
 * CalculateStyle; lane buttons and arrow keys only set TargetRoad, and MoveCaculate turns that
 * into a head step of BlockSize.
 */
using BT;
using BT.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window singleton that holds both the inspector tuning values and the run state. Awake stores it
/// in g_Self, and the rest of the code reaches it through PlayWnd.g_Self.
/// </summary>
public class PlayWnd : GeneralWnd<PlayWnd>
{
    /// <summary>
    /// Static, so it is shared by every PlayWnd. Ini passes it to ClearObj before a new map is
    /// built.
    /// </summary>
    public static List<GroundCreator> GroundCreatorCol = new List<GroundCreator>();
    /// <summary>
    /// 基本起始蛇長度(含蛇頭)
    /// </summary>
    [Header("預設蛇長度(含頭)")]
    public int DefaultSnakeLength = 4;
    /// <summary>
    /// 更新時間(秒)
    /// </summary>
    [Header("更新時間")]
    public float UpdateRate = 0.5f;
    /// <summary>
    /// 單位基本長度
    /// </summary>
    [Header("基本單位大小")]
    public float BlockSize = 110;
    /// <summary>
    /// 跳躍高度
    /// </summary>
    [Header("跳躍高度")]
    public float JumpHeight = 110;
    /// <summary>
    /// 隨機出現的金幣數量最小值
    /// </summary>
    [Header("隨機金幣最小數量")]
    public int RandomCoinNumMin = 1;
    /// <summary>
    /// 隨機出現的金幣數量最大值
    /// </summary>
    [Header("隨機金幣最大數量")]
    public int RandomCoinNumMax = 5;
    /// <summary>
    /// 隨機出現的蛇身間隔Row數最小數量
    /// </summary>
    [Header("隨機蛇身間隔Row最小數量")]
    public int RandomSnakeRowCountMin = 50;
    /// <summary>
    /// 隨機出現的蛇身間隔Row數最大數量
    /// </summary>
    [Header("隨機蛇身間隔Row最大數量")]
    public int RandomSnakeRowCountMax = 100;
    /// <summary>
    /// 隨機出現的蛇身間隔Row數量
    /// </summary>
    [Header("蛇頭生成所需Row數")]
    public int RandomSnakeRowCount;
    /// <summary>
    /// 更換風格數Row間隔數
    /// </summary>
    [Header("更換風格最小值")]
    public int ChangeStyleRowCountMin = 150;
    /// <summary>
    /// 更換風格數Row間隔數
    /// </summary>
    [Header("更換風格最大值")]
    public int ChangeStyleRowCountMax = 200;
    /// <summary>
    /// 當前風格字串
    /// </summary>
    [Header("風格字串")]
    public string[] StyleName = new string[] { };
    /// <summary>
    /// 當前風格角度
    /// </summary>
    [Header("風格角度")]
    public float[] StyleRotate = new float[] { 35f, 40f, 143f, 24f, 16f };
    /// <summary>
    /// 當前風格顏色
    /// </summary>
    [Header("風格顏色")]
    public Color[] StyleColor = new Color[5];
    /// <summary>
    /// 當前風格亮度
    /// </summary>
    [Header("風格Intensity")]
    public float[] StyleIntensity = new float[] { 35f, 40f, 143f, 24f, 16f };
    /// <summary>
    /// 當前風格轉換速度
    /// </summary>
    [Header("風格轉換速度")]
    public float TransSpeed = 2f;
    /// <summary>
    /// 無障礙地板比例
    /// </summary>
    [Header("地板數量")]
    public int[] FloorCount = new int[] { };
    /// <summary>
    /// 一格障礙比例
    /// </summary>
    [Header("一格障礙數量")]
    public int[] Obstacle1Count = new int[] { };
    /// <summary>
    /// 二格障礙比例
    /// </summary>
    [Header("二格障礙數量")]
    public int[] Obstacle2Count = new int[] { };
    /// <summary>
    /// 三格障礙比例
    /// </summary>
    [Header("三格障礙數量")]
    public int[] Obstacle3Count = new int[] { };
    /// <summary>
    /// 四格障礙比例
    /// </summary>
    [Header("四格障礙數量")]
    public int[] Obstacle4Count = new int[] { };
    /// <summary>
    /// 五格障礙比例
    /// </summary>
    [Header("五格障礙數量")]
    public int[] Obstacle5Count = new int[] { };

    /// <summary>
    /// 無障礙Row最小數量
    /// </summary>
    [Header("無障礙Row最小值")]
    public int[] FreeRowMinCol = new int[] { 8, 7, 7, 7, 6 };
    /// <summary>
    /// 無障礙Row最大數量
    /// </summary>
    [Header("無障礙Row最大值")]
    public int[] FreeRowMaxCol = new int[] { 14, 13, 12, 11, 10 };

    /// <summary>
    /// Ready使用的圖片資源
    /// </summary>
    [Header("Ready語系圖片")]
    public Sprite[] ReadyResources = new Sprite[] { };
    /// <summary>
    /// GO使用的圖片資源
    /// </summary>
    [Header("GO語系圖片")]
    public Sprite[] GoResources = new Sprite[] { };

    /// <summary>
    /// 商店使用的prefab
    /// </summary>
    [Header("商店prefabs")]
    public GameObject[] ShopResources = new GameObject[] { };
    /// <summary>
    /// Fever最小距離
    /// </summary>
    [Header("Fever最小距離")]
    public int FeverRangeMin = 100;
    /// <summary>
    /// Fever最大距離
    /// </summary>
    [Header("Fever最大距離")]
    public int FeverRangeMax = 200;
    /// <summary>
    /// Fever音效特效延遲秒數
    /// </summary>
    [Header("Fever音效特效延遲秒數")]
    public float FeverEffectDelayTime = 0.5f;
    /// <summary>
    /// Fever效果持續時間
    /// </summary>
    [Header("Fever效果持續時間")]
    public float FeverEffectShowTime = 2f;
    /// <summary>
    /// 產生商店最小間格
    /// </summary>
    [Header("產生商店最小間格")]
    public int ShopRangeMin = 100;
    /// <summary>
    /// 產生商店最大間格
    /// </summary>
    [Header("產生商店最大間格")]
    public int ShopRangeMax = 200;
    /// <summary>
    /// 第一次產生商店最小間格
    /// </summary>
    [Header("第一次產生商店最小間格")]
    public int FirstShopRangeMin = 100;
    /// <summary>
    /// 第一次產生商店最大間格
    /// </summary>
    [Header("第一次產生商店最大間格")]
    public int FirstShopRangeMax = 200;
    /// <summary>
    /// 商店產生後FreeRow數
    /// </summary>
    [Header("商店產生後FreeRow數")]
    public int ShopFreeRow = 5;
    /// <summary>
    /// 鑰匙出現最小距離
    /// </summary>
    [Header("鑰匙出現最小距離")]
    public int KeyFreeRowCountMin = 1000;
    /// <summary>
    /// 鑰匙出現最大距離
    /// </summary>
    [Header("鑰匙出現最大距離")]
    public int KeyFreeRowCountMax = 2000;

    /// <summary>
    /// 鑰匙出現機率值-角色數量
    /// </summary>
    [Header("鑰匙出現機率之角色數量")]
    public int[] ShowKeyProbKey = new int[] { 0, 5, 10, 20, 30 };
    /// <summary>
    /// 鑰匙出現機率值-機率
    /// </summary>
    [Header("鑰匙出現機率之機率值")]
    public int[] ShowKeyProbValue = new int[] { 50, 30, 20, 15, 10 };

    /// <summary>
    /// 是否應該出現鑰匙
    /// </summary>
    private bool ShowKey = false;

    /// <summary>
    /// 依據狀態是否要出現鑰匙
    /// </summary>
    /// <returns></returns>
    public bool IsShowKey()
    {
        // Prob stays 0 when the first threshold is not passed, so no key can show.
        int Prob = 0;
        // Counts every entry in the character collection, whatever the variable name suggests.
        int AliveNum = GData.g_PlayerData.CharacterCol.Col.Count();
        // The loop stops at the shorter of the two arrays, so inspector arrays of different
        // lengths cannot index past either one.
        for (int Key = 0; Key < ShowKeyProbKey.Length && Key < ShowKeyProbValue.Length; Key++)
        {
            // Thresholds must be in ascending order; Prob becomes the value paired with the last
            // key strictly below the count. With the defaults, 12 characters pass 0, 5 and 10 but
            // fail 20, giving Prob 20. Zero characters fail the first test and give 0.
            if (AliveNum > ShowKeyProbKey[Key])
                Prob = ShowKeyProbValue[Key];
            else
                break;
        }

        // Prob acts as a percent chance against a roll from 1 to 100.
        return Utility.GetRandomInt(1, 100) <= Prob;
    }

    /// <summary>
    /// Scene地面升降範圍 (值x單位長度)
    /// </summary>
    public float GroundLiftRange => 50 * BlockSize;
    /// <summary>
    /// 儲存每行的障礙物
    /// </summary>
    [HideInInspector]
    public List<GameObject> WallCol = new List<GameObject>();
    /// <summary>
    /// 儲存每行地面
    /// </summary>
    [HideInInspector]
    public List<Transform> RowCol = new List<Transform>();
    /// <summary>
    /// 放置需要旋轉的物件
    /// </summary>
    [Header("放置需要旋轉的物件用")]
    public Transform UnitParents;
    /// <summary>
    /// 放置不需要旋轉的UI
    /// </summary>
    [Header("放置不需要旋轉的UI用")]
    public Transform UIParents;
    /// <summary>
    /// 場景光源物件
    /// </summary>
    public Light SunLightObj;
    /// <summary>
    /// Ready Image
    /// </summary>
    public Image ReadyImage;
    /// <summary>
    /// Go Image
    /// </summary>
    public Image GoImage;
    /// <summary>
    /// 初始隨機物件產生器
    /// </summary>
    [Header("初始隨機物件產生器")]
    public GroundCreator[] Default;
    /// <summary>
    /// 放置所有蛇身之位置
    /// </summary>
    public Transform SnakeParent;
    /// <summary>
    /// 放置地板之位置
    /// </summary>
    public Transform GroundTransform;
    /// <summary>
    /// 放置牆壁之位置
    /// </summary>
    public Transform WallTransform;
    /// <summary>
    /// 放置地面之位置
    /// </summary>
    public Transform FloorTransform;
    /// <summary>
    /// 場景用(固定角度)
    /// </summary>
    public Transform Area;
    /// <summary>
    /// 目前是否開始中
    /// </summary>
    public bool IsStart = false;
    /// <summary>
    /// 目前數量
    /// </summary>
    [HideInInspector]
    public int BlockNum = 0;
    /// <summary>
    /// 金幣資源
    /// </summary>
    [HideInInspector]
    public GameObject CoinResources;
    /// <summary>
    /// 鑰匙資源
    /// </summary>
    [HideInInspector]
    public GameObject KeyResources;

    #region GroundCreator所需物件
    /// <summary>
    /// 道路側邊資源
    /// </summary>
    [HideInInspector]
    public GameObject RoadSideResources;
    /// <summary>
    /// 障礙物資源(風格、種類、數量)
    /// </summary>
    private List<List<GameObject>> ObstacleResources;
    /// <summary>
    /// 地板資源(風格、數量)
    /// </summary>
    private List<GameObject> FloorResources;
    #endregion

    /// <summary>
    /// 資源版創建模式類型
    /// </summary>
    public CreateModeEnum CreateMode;
    /// <summary>
    /// 達成距離 (當物件往後移時 表負)
    /// </summary>
    [HideInInspector]
    public float Distance;
    /// <summary>
    /// 遊戲畫面的Camera
    /// </summary>
    public Camera PlayCamera;
    /// <summary>
    /// 風格*種類*資源列表
    /// </summary>
    public List<List<List<GameObject>>> ResourcesCol = new List<List<List<GameObject>>>(5);
    /// <summary>
    /// 資源路徑型態列表
    /// </summary>
    private string[] TypePathCol = new string[] { "Floor/{0}F{1}", "Wall/{0}1{1}", "Wall/{0}2{1}", "Wall/{0}3{1}", "Wall/{0}4{1}", "Wall/{0}5{1}" };
    /// <summary>
    /// 目前風格
    /// </summary>
    private int StyleIndex = 0;
    /// <summary>
    /// 下次更換風格數值
    /// </summary>
    private int NextChangeStyleRowCount = 0;
    /// <summary>
    /// 當前轉換目標
    /// </summary>
    private Vector3 StyleTargetRotate = Vector3.zero;
    /// <summary>
    /// 蛇身資源
    /// </summary>
    private GameObject SnakeResources;
    /// <summary>
    /// 翻滾啟始角度
    /// </summary>
    [Header("翻滾啟始角度")]
    public float RollStartAngle;
    /// <summary>
    /// 方向鍵
    /// </summary>
    public GameObject ControlButton;
    /// <summary>
    /// 跳躍按鈕
    /// </summary>
    public GameObject JumpBtn;
    /// <summary>
    /// 準備物件
    /// </summary>
    public GameObject Ready;
    /// <summary>
    /// 開始物件
    /// </summary>
    public GameObject GO;
    /// <summary>
    /// 左鈕
    /// </summary>
    public GameObject LeftBtn;
    /// <summary>
    /// 右鈕
    /// </summary>
    public GameObject RightBtn;
    /// <summary>
    /// 模式2用控制鈕
    /// </summary>
    public GameObject ControlButtonMode2;
    /// <summary>
    /// 速度視窗
    /// </summary>
    public GameObject SpeedLine;
    /// <summary>
    /// 場景光源
    /// </summary>
    public GameObject SunLight;
    /// <summary>
    /// Fever特效
    /// </summary>
    public GameObject FeverObj;
    /// <summary>
    /// 雙倍分數
    /// </summary>
    public GameObject DoublePoints;
    /// <summary>
    /// 金幣數顯示
    /// </summary>
    public Text CoinText;
    /// <summary>
    /// 距離顯示
    /// </summary>
    public Text Meter;
    /// <summary>
    /// 蛇身Target
    /// </summary>
    private int TargetRoad = 0;
    /// <summary>
    /// 目前最大蛇身長度
    /// </summary>
    [HideInInspector]
    public int MaxSnakeCount;
    /// <summary>
    /// 取得目前蛇身長度
    /// </summary>
    public int SnakeCount => Snake.SnakeCount;
    /// <summary>
    /// 是否已達過結算
    /// </summary>
    public static bool IsShowResult = false;

    /// <summary>
    /// A秒後出現「Ready」
    /// </summary>
    public float A;
    /// <summary>
    /// B秒後出現「GO」
    /// </summary>
    public float B;
    /// <summary>
    /// C秒後移動
    /// </summary>
    public float C;

    /// <summary>
    /// Per-axis bounds for GetNearPos; each pair goes unchanged to Utility.GetRandomFloat.
    /// </summary>
    public float XMin = -0.7f, XMax = 0.7f, YMin = -3f, YMax = -7f, ZMin = -5f, ZMax = -5f;
    /// <summary>
    /// 取得隨機座標 ex. (1~3之間)
    /// </summary>
    public Vector3 GetNearPos => new Vector3(Utility.GetRandomFloat(XMin, XMax), Utility.GetRandomFloat(YMin, YMax), Utility.GetRandomFloat(ZMin, ZMax));

    /// <summary>
    /// 蛇身後方遮罩
    /// </summary>
    public Transform Mask;
    /// <summary>
    /// 下個商店產生FreeRow數
    /// </summary>
    private int NextShopCount;
    /// <summary>
    /// 鑰匙從現在開始要幾行無障礙
    /// </summary>
    private int KeyFreeRowCount;
    /// <summary>
    /// 目前是否青春燃燒中
    /// </summary>
    private bool IsFever;

    /// <summary>
    /// 翻滾時間
    /// </summary>
    [Header("翻滾時間")]
    public float RollTime = 0.5f;
    /// <summary>
    /// 剩餘無障礙行數
    /// </summary>
    public int RandomFreeRowCount;
    /// <summary>
    /// 下次更新時間
    /// </summary>
    private float NextUpdateTime = 0;

    /// <summary>
    /// 左右移動剩餘Unit
    /// </summary>
    public int LeftRightTimes;
    /// <summary>
    /// 跳 剩餘Unit數
    /// </summary>
    public int JumpTimes;
    /// <summary>
    /// 跳躍模式
    /// </summary>
    public Mode JumpMode;

    /// <summary>
    /// 翻滾距離
    /// </summary>
    [Header("翻滾距離")]
    public float RollRange = 1f;
    /// <summary>
    /// 翻滾高度
    /// </summary>
    [Header("翻滾高度")]
    public float RollHeight = 1f;
    /// <summary>
    /// 翻滾結束角度
    /// </summary>
    [Header("翻滾結束角度")]
    public float RollFinishAngle = 160f;
    /// <summary>
    /// 目前所在路(-2左 2右)
    /// </summary>
    private int RoadIndex;
    /// <summary>
    /// One flag per lane (index 0 to 4 stands for lane -2 to 2) marking where the next coin of the
    /// current obstacle row may go. It is rebuilt for each obstacle row and narrowed after every
    /// coin.
    /// </summary>
    private bool[] CoinSetArray = new bool[5];
    /// <summary>
    /// 是否為第一次創造金幣
    /// </summary>
    private bool IsCoinFirst = true;

    /// <summary>
    /// 是否暫停
    /// </summary>
    public bool IsPause;
    /// <summary>
    /// 是否移動Row
    /// </summary>
    [HideInInspector]
    public bool MoveRow = true;
    /// <summary>
    /// Registers this instance as the singleton before any other code reads PlayWnd.g_Self.
    /// </summary>
    protected override void Awake()
    {
        g_Self = this;
    }

    public void CreateSnakeBody()
    {
        // Uses SnakeResources, which is only set inside ReloadSnakeHead's load callback, so this
        // must run after that load.
        Snake.CreateSnake(SnakeResources, SnakeParent);
        // MaxSnakeCount counts segments created since the last ReloadSnakeHead. Removing segments
        // does not lower it.
        MaxSnakeCount++;
    }
    /// <summary>
    /// 結果頁
    /// </summary>
    public void ShowResult()
    {
        // Returns if a result page already exists.
        if (GeneralWnd<ResultPage>.g_Self != null) return;
        // The flag is static and is reset only in ReadyToStart, so this blocks a second result per
        // run.
        if (IsShowResult) return;

        // The flag is set before the screen change, so a call made during the transition returns
        // early instead of creating a second page.
        IsShowResult = true;
        MainScreen.ChangeWnd(() =>
        {
            // The page is built under MainScreen inside the change callback.
            GeneralWnd<ResultPage>.Create(MainScreen.g_Self.transform, "ResGUI/PlayWnd/ResultPage");
            GeneralWnd<ResultPage>.g_Self.ObjShow(true);
        }, null, true);
    }

    /// <summary>
    /// 跳躍事件
    /// </summary>
    public void Jump()
    {
        // Drops any pending lane change so JumpEvent's check of both counters being zero can pass,
        // unless a jump is already running.
        TargetRoad = RoadIndex;
        LeftRightTimes = 0;
        JumpEvent();
    }
    /// <summary>
    /// 開始遊戲 A-B-C 秒數計算
    /// </summary>
    public IEnumerator StartGame()
    {
        // Sets the Ready and GO images from their sprite arrays through BTUITools.LangImage.
        BTUITools.LangImage(ReadyImage, ReadyResources);
        BTUITools.LangImage(GoImage, GoResources);
        // The key decision is made once per run. When it succeeds, KeyFreeRowCount becomes the
        // number of rows that must be created before a key may replace a coin.
        ShowKey = IsShowKey();
        if (ShowKey)
            KeyFreeRowCount = Utility.GetRandomInt(KeyFreeRowCountMin, KeyFreeRowCountMax);

        // Distance counts upward from zero in MoveCaculate and is shown on Meter.
        Distance = 0;
        // Chooses one of three background tracks; the cases expect values 1, 2 and 3.
        switch (Utility.GetRandomInt(1, 3))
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
        // Shows the account's money as the starting coin text.
        PlayWnd.g_Self.CoinText.text = GData.g_PlayerData.GetAccount().Money.ToString();
        // Short wait before the buttons are wired.
        yield return new WaitForSeconds(0.05f);

        // The button only sets TargetRoad, one lane past the current RoadIndex, and never past -2.
        // SnakeControll starts the actual step once no step or jump is pending.
        UIEventListener.Get(LeftBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (RoadIndex > -2)
            {
                TargetRoad = RoadIndex - 1;
            }

        };

        // Mirror of the left button, bounded by lane 2.
        UIEventListener.Get(RightBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            if (RoadIndex < 2)
            {
                TargetRoad = RoadIndex + 1;
            }

        };
        // Shows the lane buttons.
        ControlButton.SetActive(true);
        yield return new WaitForEndOfFrame();

        // The sound plays at the start of the sequence, before Ready appears.
        GeneralWnd<AudioManager>.g_Self.PlaySound("ReadyGo");
        // Nested countdowns: after A seconds Ready appears, after B more GO appears, after C more
        // both slide off screen, and only then IsStart enables input and scrolling.
        Countdown.Set(gameObject, A, () =>
        {
            Ready.SetActive(true);
            Countdown.Set(gameObject, B, () =>
            {
                GO.SetActive(true);
                Countdown.Set(gameObject, C, () =>
                {
                    var readyPosFrom = Ready.transform.localPosition;
                    var goPosFrom = GO.transform.localPosition;

                    // Ready slides 800 units right and GO 800 units left.
                    var readyPosTo = readyPosFrom + new Vector3(800f, 0f, 0f);
                    var goPosTo = goPosFrom + new Vector3(-800f, 0f, 0f);

                    // Passed as a long, so it is measured in the same units as m_lRTime, which the
                    // progress callback divides by it.
                    var TotalTicks = 1000000f;
                    Countdown.Set(gameObject, (long)TotalTicks, () =>
                    {
                        Ready.SetActive(false);
                        GO.SetActive(false);
                        SpeedLine.SetActive(true);

                        // Puts both images back at their layout positions so the next run starts
                        // from the same place.
                        Ready.transform.localPosition = readyPosFrom;
                        GO.transform.localPosition = goPosFrom;

                        // IsStart gates both SnakeControll and MoveCaculate.
                        IsStart = true;
                    }, (countdown) =>
                    {
                        // lR is remaining time over total: 1 at the start and 0 at the end.
                        // Lerp(to, from, lR) therefore starts at the layout position and ends at
                        // the offset position.
                        float lR = (countdown.m_lRTime / TotalTicks);
                        Ready.transform.localPosition = Vector3.Lerp(readyPosTo, readyPosFrom, lR);
                        GO.transform.localPosition = Vector3.Lerp(goPosTo, goPosFrom, lR);
                    });
                });
            });
        });
    }

    /// <summary>
    /// 重建蛇頭
    /// </summary>
    public void ReloadSnakeHead()
    {
        // Removes and destroys every segment, then counts the new ones from zero.
        MaxSnakeCount = 0;
        while (Snake.SnakeCount > 0)
        {
            var snake = Snake.RemoveSnake();
            if (snake != null)
                Destroy(snake.gameObject);
        }

        // First throws if no character has IsUsing set, so one character must be selected.
        var pData = GData.g_PlayerData.CharacterCol.GetDatas().First(r => r.IsUsing == true);
        // Everything below runs when the body prefab finishes loading, so SnakeResources stays
        // unset until then. CreateSnakeBody and snake-head placement in CreateRow depend on it.
        ResourcesLoadManager.LoadAsync(string.Format("Character/{0}/body", pData.Xid), (obj) =>
        {
            SnakeResources = obj as GameObject;

            // Puts a copy of the body under Mask, without its SnakeEventManager component.
            var pMaskSnake = Instantiate(SnakeResources, Mask);
            Destroy(pMaskSnake.GetComponent<SnakeEventManager>());

            // These starting values are replaced by whichever case the 0-to-1 roll picks.
            var lToPos = new Vector3(15, -7, -5);
            var lFromPos = new Vector3(-15, -7, -5);
            switch (Utility.GetRandomInt(0, 1))
            {
                case 0:
                    {
                        // Case 0 places the mask at x -3 and moves it toward x 8; case 1 is the
                        // mirror, from 3 toward -8.
                        lToPos = new Vector3(-3, -7, -5);
                        lFromPos = new Vector3(8, -7, -5);
                    }
                    break;
                case 1:
                    {
                        lToPos = new Vector3(3, -7, -5);
                        lFromPos = new Vector3(-8, -7, -5);
                    }
                    break;
            }

            // The mask is placed at lToPos first. This matches the first progress frame, where the
            // rate is near 1 and Lerp returns lToPos.
            Mask.transform.localPosition = lToPos;
            pMaskSnake.transform.localPosition = Vector3.zero;
            // Runs on GameMainObj rather than this window. The null checks cover the mask being
            // destroyed before the countdown ends.
            Countdown.Set(GameMainObj.g_Self.gameObject, 3f, () =>
            {
                if (Mask != null)
                    Destroy(Mask.gameObject);
            }, (countdown) =>
            {
                // 3 seconds pairs with a divisor of 30,000,000, so the rate falls from 1 to 0 over
                // the countdown and the mask ends near lFromPos.
                var lRateTime = (float)countdown.m_lRTime / 30000000;
                if (Mask != null)
                    Mask.localPosition = Vector3.Lerp(lFromPos, lToPos, lRateTime);
            });

            // Builds the starting body of DefaultSnakeLength segments.
            for (int i = 0; i < DefaultSnakeLength; i++)
            {
                Snake.CreateSnake(SnakeResources, SnakeParent);
                MaxSnakeCount++;
            }
        });
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Ini()
    {
        // Clears the state of a previous run before new rows are made.
        SpeedLine.SetActive(false);
        GroundCreatorCol.ClearObj();
        BlockNum = 0;
        RoadIndex = 0;

        //首次商店產生後，間隔多久應該再次產生
        NextShopCount = Utility.GetRandomInt(FirstShopRangeMin, FirstShopRangeMax);

        // 隨機切換至任一風格
        StyleIndex = Utility.GetRandomInt(0, StyleName.Length - 1);
        // StyleRotate, StyleColor and StyleIntensity must each have at least StyleName.Length
        // entries, since StyleIndex indexes all three.
        StyleTargetRotate = new Vector3(StyleRotate[StyleIndex], 0f, 0);
        SunLightObj.color = StyleColor[StyleIndex];
        SunLightObj.intensity = StyleIntensity[StyleIndex];
        // The first style's angle is applied directly, so CalculateStyle has nothing to ease at
        // the start.
        Area.transform.localEulerAngles = StyleTargetRotate;

        //第一次定義要幾行更換風格
        NextChangeStyleRowCount = Utility.GetRandomInt(ChangeStyleRowCountMin, ChangeStyleRowCountMax);

        //蛇身
        ReloadSnakeHead();

        // CreateRow instantiates coins, road sides and keys, so rows depend on this callback
        // having run.
        ResourcesLoadManager.LoadMultipleAsync(new string[] { "Coin/Coin", "Floor/RoadSide", "Elements/Original/Key" }, (objs) =>
        {
            CoinResources = objs[0] as GameObject;
            RoadSideResources = objs[1] as GameObject;
            KeyResources = objs[2] as GameObject;
        });

        switch (CreateMode)
        {
            case CreateModeEnum.Prefabs:
                {
                    // Prefab mode: chains six GroundCreators. The first is a random Default
                    // prefab, and each next one comes from the previous one's CreateNext, at y 0,
                    // -10, -20, -30, -40 and -50 from i 5 down to 0.
                    GroundCreator pNow = null;
                    for (int i = 5; i >= 0; i--)
                    {
                        if (i == 5)
                            pNow = Instantiate(Default[Utility.GetRandomIndex(Default.Length, false, 1)[0]], GroundTransform);
                        else
                            pNow = pNow.CreateNext();

                        pNow.transform.localPosition = new Vector3(0, i * -10, 0);
                    }
                }
                break;
            // 資源載入建立地圖
            default:
                {
                    // Holds one completion check per style and type pair; each closure reads its
                    // own LoadEnd flag.
                    List<Func<bool>> IsAllLoadFinish = new List<Func<bool>>();
                    for (int StyleKey = 0; StyleKey < StyleName.Length; StyleKey++)
                    {
                        // Slot for this style; the six type lists are added below in TypePathCol
                        // order.
                        ResourcesCol.Add(new List<List<GameObject>>(6));
                        // Copies the loop index so the async callback sees this style and not the
                        // final loop value.
                        int TempI = StyleKey;
                        string Prefix = StyleName[TempI];
                        for (int TypeKey = 0; TypeKey < TypePathCol.Length; TypeKey++)
                        {
                            bool LoadEnd = false;
                            IsAllLoadFinish.Add(() => { return LoadEnd; });
                            ResourcesCol[TempI].Add(new List<GameObject>());

                            int TempJ = TypeKey;
                            string PathFormat = TypePathCol[TempJ];
                            // Each count array holds one entry per style, so FloorCount and
                            // Obstacle1Count to Obstacle5Count must be at least as long as
                            // StyleName.
                            int Num = GetObjArrayByTypeIndex(TempJ)[TempI];

                            string[] PathArray = new string[Num];
                            for (int k = 1; k <= Num; k++)
                            {
                                // Builds numbered paths. For type 2, a prefix P and k = 7, the
                                // path is "Wall/P2007", with k padded to three digits.
                                PathArray[k - 1] = string.Format(PathFormat, Prefix, k.ToString().PadLeft(3, '0'));
                            }

                            // Each callback marks its load done and stores its prefabs. It returns
                            // while any check still fails, so only the callback that sees every
                            // load done picks the current style's lists and starts IniRow.
                            ResourcesLoadManager.LoadMultipleAsync(PathArray, (objs) =>
                            {
                                LoadEnd = true;
                                ResourcesCol[TempI][TempJ] = objs.Cast<GameObject>().ToList();
                                foreach (var F in IsAllLoadFinish)
                                    if (!F())
                                        return;

                                ObstacleResources = ResourcesCol[StyleIndex];
                                // Type 0 in TypePathCol is the floor, so ObstacleResources[0]
                                // holds floors, and widths 1 to 5 map to indices 1 to 5.
                                FloorResources = ObstacleResources[0];
                                GameMainObj.g_Self.StartCoroutine(IniRow());
                            });
                        }
                    }
                }
                break;
        }
        // Runs after the async loads are scheduled, not after they finish.
        base.Ini();
    }

    /// <summary>
    /// 建立初始各行的遊戲內容
    /// </summary>
    /// <returns></returns>
    private IEnumerator IniRow()
    {
        // Builds 44 rows at Y -11 to 32, one per frame. CreateRow only adds content above Y 7, so
        // the rows near the snake start as plain road.
        for (int i = -11; i <= 32; i++)
        {
            CreateRow(i);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 準預備開始
    /// </summary>
    public void ReadyToStart()
    {
        // Resets the static run flags, including IsShowResult, so a new run can reach a result
        // again.
        SnakeEventManager.IsDoublePoint = false;
        DoublePoints.SetActive(false);
        PlayWnd.IsShowResult = false;
        SnakeEventManager.IsInvincible = false;
        SnakeEventManager.IsGetKey = false;
        SnakeEventManager.IsShield = 0;
        GameMainObj.g_Self.StartCoroutine(StartGame());
    }

    /// <summary>
    /// 取得對應Index的路徑陣列
    /// </summary>
    /// <param name="Index"></param>
    /// <returns></returns>
    private int[] GetObjArrayByTypeIndex(int Index)
    {
        // Index order matches TypePathCol: 0 is floors, 1 to 5 are obstacle widths. Any other
        // index gives an empty array.
        switch (Index)
        {
            case 0: return FloorCount;
            case 1: return Obstacle1Count;
            case 2: return Obstacle2Count;
            case 3: return Obstacle3Count;
            case 4: return Obstacle4Count;
            case 5: return Obstacle5Count;
            default: return new int[0];
        }
    }

    /// <summary>
    /// 累加FreeRowCount/NextShopCount
    /// </summary>
    /// <param name="Num"></param>
    public void AddFreeRowCount(int Num)
    {
        // The shop countdown grows by the same amount, so the gap to the next shop after the free
        // rows stays the same. Free 3 and shop 5 plus 100 become 103 and 105, leaving 2 rows to go
        // when the free rows end.
        RandomFreeRowCount += Num;
        NextShopCount += Num;
    }

    /// <summary>
    /// 青春燃燒
    /// </summary>
    public void Fever()
    {
        // Stops a second Fever while one is running; CreateRow clears IsFever when the added free
        // rows run out.
        if (IsFever) return;
        IsFever = true;
        //粒子及音效顯示延遲
        Countdown.Set(gameObject, FeverEffectDelayTime, () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("GoldenTime");
            FeverObj.SetActive(true);

            //粒子持續時間結束，消除特效
            Countdown.Set(gameObject, FeverEffectShowTime, () =>
            {
                FeverObj.SetActive(false);
            });
        });
        // The extra free rows are the Fever run; during them CreateRow scatters coins on every
        // row.
        AddFreeRowCount(Utility.GetRandomInt(FeverRangeMin, FeverRangeMax));
    }

    /// <summary>
    /// 依指定Y值建立地面、牆壁、金幣、及補充金幣
    /// </summary>
    /// <param name="Y">放置高度</param>
    private void CreateRow(float Y)
    {
        // A destroyed window compares equal to false: no row is made after teardown.
        if (this == false) return;
        ///建立父物件
        var pRowTransform = new GameObject().transform;

        // Rows are children of FloorTransform, so MoveCaculate scrolls them through their local Y.
        pRowTransform.SetParent(FloorTransform);
        pRowTransform.localPosition = new Vector3(0, Y, 0);
        pRowTransform.localEulerAngles = Vector3.zero;
        pRowTransform.localScale = Vector3.one;

        #region 產生新風格
        // The countdown falls by one for every created row, and the style changes when it reaches
        // exactly 0.
        if (NextChangeStyleRowCount == 0)
        {
            // Weight 0 for the current style and 1 for the others, so the pick is a different
            // style.
            List<int> pWeight = new List<int>();
            for (int i = 0; i < StyleName.Length; i++)
                pWeight.Add(i == StyleIndex ? 0 : 1);

            StyleIndex = Utility.GetRandomIndex(pWeight, false, 1)[0];
            // Only the target angle is set here; CalculateStyle eases Area toward it over the next
            // frames.
            StyleTargetRotate = new Vector3(StyleRotate[StyleIndex], 0, 0);
            SunLightObj.color = StyleColor[StyleIndex];
            SunLightObj.intensity = StyleIntensity[StyleIndex];
            NextChangeStyleRowCount = Utility.GetRandomInt(ChangeStyleRowCountMin, ChangeStyleRowCountMax);

            // Rows from here on use the new style's floors and obstacles.
            ObstacleResources = ResourcesCol[StyleIndex];
            FloorResources = ObstacleResources[0];
        }
        #endregion

        // Only rows above Y 7 get content, which covers rows made at Y 30 by MoveCaculate and the
        // top of the starting rows.
        if (Y > 7)
        {
            // A content row (shop or obstacle) comes only when the free-row run is used up;
            // otherwise this is a free row.
            if (RandomFreeRowCount == 0)
            {
                // 商店
                if (NextShopCount <= 0)
                {
                    // A shop restarts the shop countdown and is followed by ShopFreeRow free rows.
                    NextShopCount = Utility.GetRandomInt(ShopRangeMin, ShopRangeMax);
                    RandomFreeRowCount = ShopFreeRow;

                    var pShop = Instantiate(ShopResources[Utility.GetRandomIndex(ShopResources.Length, false, 1)[0]], pRowTransform);
                    pShop.transform.parent = pRowTransform;
                    pShop.transform.localPosition = new Vector3(0, 0, -1);
                }
                else
                {
                    //依權重取得障礙長度
                    var pObstacleIndex = GetObstacleLength();
                    //障礙
                    var pObstacle = ObstacleResources[pObstacleIndex];
                    // GetObstacleLength returns a width from 1 to 5, which also indexes the
                    // matching obstacle list.
                    var pObstacleObject = Instantiate(pObstacle[Utility.GetRandomIndex(pObstacle.Count, false, 1)[0]], pRowTransform);
                    pObstacleObject.transform.parent = pRowTransform;


                    // Left lane of the obstacle, with bounds -2 and 3 minus the width. For width 3
                    // the bounds are -2 and 0, which keeps the obstacle within lanes -2 to 2.
                    // Width 5 gets -2 alone.
                    int pStart = Utility.GetRandomInt(-2, 3 - pObstacleIndex);
                    pObstacleObject.transform.localPosition = new Vector3(pStart, 0, -1);
                    pStart += 2/*轉換成陣列Index*/;


                    /*
                     [-2/0][-1/1][0/2][1/3][2/4]
                     */
                    //列出金幣可用地板
                    if (IsCoinFirst == false)
                    {
                        //取出所有無障礙的索引
                        for (int Key = 0; Key < 5; Key++)
                        {
                            // A lane may take the first coin if it lies outside the obstacle's
                            // lanes, or if the width is 5. Width 2 at index 1 blocks indices 1 and
                            // 2 and leaves 0, 3 and 4.
                            CoinSetArray[Key] =
                                pObstacleIndex == 5
                                || Key < pStart
                                || Key >= pStart + pObstacleIndex;
                        }

                        var pCoinNumPick = Utility.GetRandomInt(RandomCoinNumMin, RandomCoinNumMax);
                        var pKeyPick = -1;
                        // With more than one coin and the snake countdown at or below 0, one coin
                        // other than the first (index 1 to count-1) becomes a snake head, and the
                        // countdown restarts.
                        var pSnakeHeadPick = pCoinNumPick > 1 && RandomSnakeRowCount <= 0
                           ? Utility.GetRandomInt(1, pCoinNumPick - 1)
                           : -1;
                        if (pSnakeHeadPick >= 0)
                        {
                            RandomSnakeRowCount = Utility.GetRandomInt(RandomSnakeRowCountMin, RandomSnakeRowCountMax);
                        }
                        else
                        {
                            // A key can only take the slot when no snake head was chosen. Clearing
                            // ShowKey limits a run to one key and stops KeyFreeRowCount from
                            // falling further.
                            if (ShowKey && pCoinNumPick > 1 && KeyFreeRowCount <= 0)
                            {
                                pKeyPick = Utility.GetRandomInt(1, pCoinNumPick - 1);
                                ShowKey = false;
                            }
                        }

                        // Items form a trail at local y -1, -2, and so on, one per coin.
                        for (int Key = 0; Key < pCoinNumPick; Key++)
                        {
                            var pCoin = Instantiate(
                                (
                                Key == pSnakeHeadPick ? SnakeResources
                                : Key == pKeyPick ? KeyResources
                                : CoinResources
                                 ), pRowTransform);

                            if (Key == pSnakeHeadPick)
                            {
                                //取得蛇星球特效
                                ResourcesLoadManager.LoadAsync("Particles/PA_SnakeBody", (obj) =>
                                {
                                    // The particle effect loads asynchronously and is attached to
                                    // the head whenever it arrives.
                                    Instantiate(obj as GameObject, pCoin.transform);
                                });

                                var pAni = pCoin.GetComponentInChildren<Animator>();
                                // Starts the head in a random animation from 1 to 6.
                                pAni.SetInteger("animation", Utility.GetRandomInt(1, 6));
                            }

                            // Weights 1 and 0 from CoinSetArray restrict the pick to allowed
                            // lanes.
                            List<int> pWeight = new List<int>();
                            foreach (bool bCanSet in CoinSetArray)
                                pWeight.Add(bCanSet ? 1 : 0);

                            var pPick = Utility.GetRandomIndex(pWeight, false, 1)[0];
                            // A kinematic Rigidbody with frozen position and rotation lets the
                            // trigger collider report contacts without physics moving the item.
                            var pPickRg = pCoin.GetComponent<Rigidbody>() == null ? pCoin.gameObject.AddComponent<Rigidbody>() : pCoin.GetComponent<Rigidbody>();
                            pPickRg.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
                            pPickRg.isKinematic = true;

                            var pCollider = pCoin.AddComponent<BoxCollider>();
                            pCollider.isTrigger = true;

                            pCoin.transform.localPosition = new Vector3(pPick - 2, -(Key + 1), -1);
                            // Only the snake head is rotated; coins and keys keep zero rotation.
                            pCoin.transform.localEulerAngles = Key == pSnakeHeadPick ? new Vector3(180f, -180f, 0f) : Vector3.zero;

                            // The next coin may only be within one lane of this one. A pick at
                            // index 4 allows 3 and 4 next, so the trail drifts at most one lane
                            // per step.
                            for (int Index = 0; Index < 5; Index++)
                                CoinSetArray[Index] = Math.Abs(Index - pPick) <= 1;
                        }
                    }
                    else
                        IsCoinFirst = false;

                    // Clamps SnakeCount to the last index of FreeRowMinCol; FreeRowMaxCol must be
                    // at least as long. With the defaults, 2 segments give 7 to 13 free rows, and
                    // 9 segments use index 4 and give 6 to 10.
                    int FreeRowIndex = SnakeCount >= FreeRowMinCol.Length ? FreeRowMinCol.Length - 1 : SnakeCount;
                    int FreeRowMin = FreeRowMinCol[FreeRowIndex];
                    int FreeRowMax = FreeRowMaxCol[FreeRowIndex];
                    RandomFreeRowCount = Utility.GetRandomInt(FreeRowMin, FreeRowMax);
                    #region 備案
                    switch (SnakeCount)
                    {
                        case 1:
                            FreeRowMin = 8;
                            FreeRowMax = 14;
                            break;
                        case 2:
                        case 3:
                            FreeRowMin = 7;
                            FreeRowMax = 13;
                            break;
                        case 4:
                        case 5:
                            FreeRowMin = 7;
                            FreeRowMax = 12;
                            break;
                        case 6:
                        case 7:
                            FreeRowMin = 7;
                            FreeRowMax = 11;
                            break;
                        default:
                            FreeRowMin = 6;
                            FreeRowMax = 10;
                            break;
                    }
                    #endregion
                }
            }
            else
            {
                if (IsFever)
                {
                    // During Fever, each free row gets 1 to 3 coins at local y 1.
                    var pCol = Utility.GetRandomIndex(5, false, Utility.GetRandomInt(1, 3));

                    foreach (int Key in pCol)
                    {
                        var pCoin = Instantiate(CoinResources, pRowTransform);
                        var pCoinRg = pCoin.GetComponent<Rigidbody>() == null ? pCoin.gameObject.AddComponent<Rigidbody>() : pCoin.GetComponent<Rigidbody>();
                        pCoinRg.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
                        pCoinRg.isKinematic = true;

                        var pCollider = pCoin.AddComponent<BoxCollider>();
                        pCollider.isTrigger = true;
                        pCoin.transform.localPosition = new Vector3(Key - 2, 1, -1);
                        pCoin.transform.localEulerAngles = Vector3.zero;
                    }
                }

                // The free, snake-head and shop countdowns fall only on free rows, so their
                // distances are counted in free rows.
                RandomFreeRowCount--;
                RandomSnakeRowCount--;
                NextShopCount--;

                // Fever ends when the free rows it added run out.
                if (IsFever && RandomFreeRowCount == 0)
                    IsFever = false;
            }
        }

        #region 建立道路
        // The key countdown falls on every row while a key is still due, unlike the counters
        // above.
        if (ShowKey)
            KeyFreeRowCount--;

        //建立地板陣列
        var pGroundCol = Utility.GetRandomIndex(FloorResources.Count, true, 5);
        // i runs over lanes -2 to 2, and i + 2 maps each lane to its pick.
        for (int i = -2; i <= 2; i++)
        {
            var pFloor = Instantiate(FloorResources[pGroundCol[i + 2/*轉換成陣列Index*/]], pRowTransform);
            pFloor.transform.localPosition = new Vector3(i, 0, 0);
        }

        var pLeftSide = Instantiate(RoadSideResources, pRowTransform);
        pLeftSide.transform.localPosition = new Vector3(-3, 0, 0);
        var pRightSide = Instantiate(RoadSideResources, pRowTransform);
        pRightSide.transform.localPosition = new Vector3(3, 0, 0);
        // The right side reuses the left prefab, turned 180 degrees about z to mirror it.
        pRightSide.transform.localEulerAngles = new Vector3(0, 0, 180);
        #endregion

        // The style countdown falls on every row, content or not.
        NextChangeStyleRowCount--;
        // Registers the row so MoveCaculate scrolls it and later removes it.
        RowCol.Add(pRowTransform);
    }

    /// <summary>
    /// 取得障礙物x方向位置
    /// </summary>
    /// <param name="WallSize">障礙物x方向</param>
    /// <param name="y">障礙物y方向</param>
    /// <returns></returns>
    public Vector3 GetWallPos(int WallSize, float y)
    {
        // -3 + (6 - WallSize) equals 3 - WallSize, the same bounds CreateRow uses for an
        // obstacle's left lane.
        return new Vector3(Utility.GetRandomInt(-2, -3 + (6 - WallSize)), y, 0);
    }
    /// <summary>
    /// 障礙物比列
    /// </summary>
    private static readonly List<int> Count1 = new List<int>() { 20, 20, 20, 20, 0 };
    /// <summary>
    /// 障礙物比列
    /// </summary>
    private static readonly List<int> Count2 = new List<int>() { 15, 20, 25, 20, 0 };
    /// <summary>
    /// 障礙物比列
    /// </summary>
    private static readonly List<int> Count3 = new List<int>() { 15, 15, 25, 25, 20 };
    /// <summary>
    /// 障礙物比列
    /// </summary>
    private static readonly List<int> Count4 = new List<int>() { 10, 15, 30, 25, 20 };
    /// <summary>
    /// 障礙物比列
    /// </summary>
    private static readonly List<int> CountDefault = new List<int>() { 10, 10, 30, 30, 20 };
    /// <summary>
    /// 依蛇身來取得要出現的障礙物
    /// </summary>
    /// <returns></returns>
    public int GetObstacleLength()
    {
        // Picks weights by body length: index k of a weight list is width k+1. Count1 and Count2
        // give width 5 a weight of 0. Zero segments or more than four use CountDefault.
        switch (SnakeCount)
        {
            case 1: return Utility.GetRandomIndex(Count1, false, 1)[0] + 1;
            case 2: return Utility.GetRandomIndex(Count2, false, 1)[0] + 1;
            case 3: return Utility.GetRandomIndex(Count3, false, 1)[0] + 1;
            case 4: return Utility.GetRandomIndex(Count4, false, 1)[0] + 1;
            default: return Utility.GetRandomIndex(CountDefault, false, 1)[0] + 1;
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // Input first, so a lane step started in SnakeControll is applied by MoveCaculate in the
        // same frame; style easing runs last.
        SnakeControll();
        MoveCaculate();
        CalculateStyle();
    }

    /// <summary>
    /// 計算風格轉換
    /// </summary>
    private void CalculateStyle()
    {
        Vector3 pNowRot = Area.transform.localEulerAngles;
        // The x angle moves toward the target by TransSpeed each frame and stops exactly at the
        // target. With speed 2, going from 35 to 143 takes 54 frames.
        float pDistance = pNowRot.x - StyleTargetRotate.x;
        if (pDistance != 0)
        {
            if (pDistance > 0)
            {
                pNowRot.x -= TransSpeed;
                if (pNowRot.x < StyleTargetRotate.x)
                    pNowRot.x = StyleTargetRotate.x;
            }
            else
            {
                pNowRot.x += TransSpeed;
                if (pNowRot.x > StyleTargetRotate.x)
                    pNowRot.x = StyleTargetRotate.x;
            }

            Area.transform.localEulerAngles = pNowRot;
        }
    }

    /// <summary>
    /// 控制器
    /// </summary>
    private void SnakeControll()
    {
        // No input before the Ready/GO sequence ends or while paused.
        if (!IsStart) return;
        if (IsPause) return;

        //左右實作
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // As with the buttons, only the target moves, one lane past the current lane.
            if (RoadIndex > -2)
                TargetRoad = RoadIndex - 1;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (RoadIndex < 2)
                TargetRoad = RoadIndex + 1;
        }

        // A step starts only when no step or jump is pending. RoadIndex changes at once,
        // LeftRightTimes holds the pending offset, and NextUpdateTime 0 makes MoveCaculate apply
        // it on its next call.
        if (LeftRightTimes == 0 && JumpTimes == 0)
        {
            if (TargetRoad < RoadIndex)
            {
                RoadIndex--;
                LeftRightTimes = -1;
                NextUpdateTime = 0;
            }
            else if (TargetRoad > RoadIndex)
            {
                RoadIndex++;
                LeftRightTimes = 1;
                NextUpdateTime = 0;
            }
        }
    }

    /// <summary>
    /// 跳躍事件
    /// </summary>
    private void JumpEvent()
    {
        // Ignored during a step or jump.
        if (LeftRightTimes == 0 && JumpTimes == 0)
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("Game_Jump");
            if (Snake.First != null)
                Snake.First.Controll.SetInteger("animation", 4);

            // Mode1 jumps in two ticks (down on z, then back); Mode2 uses four half-height ticks.
            switch (JumpMode)
            {
                case Mode.Mode1:
                    JumpTimes = 2;
                    break;
                case Mode.Mode2:
                    JumpTimes = 4;
                    break;
            }
        }
    }

    /// <summary>
    /// 計算移動
    /// </summary>
    private void MoveCaculate()
    {
        if (!IsStart) return;
        if (IsPause) return;
        // Negative per-frame move of one BlockSize per UpdateRate seconds. With 110 and 0.5, that
        // is 220 units per second.
        float lBaseDis = (-BlockSize * Time.deltaTime) / UpdateRate;
        //移動Row模式
        if (MoveRow)
        {
            //紀錄距離
            Distance -= lBaseDis;
            // Subtracting the negative move makes Distance grow.
            Meter.text = ((int)Distance).ToString();

            int Key = 0;
            float lY = 0;
            Vector3 lPos = Vector3.zero;
            // Iterates over a copy because rows are removed and added inside the loop.
            foreach (Transform Row in RowCol.ToArray())
            {
                //檢查座標y小於-17時移除並創造新的放在Y=30
                if (Row.transform.localPosition.y < -17)
                {
                    // A row below -17 is destroyed and replaced by a new row at Y 30, added to the
                    // end of RowCol.
                    RowCol.Remove(Row);
                    Destroy(Row.gameObject);
                    CreateRow(30);
                }
                else
                {
                    // The first remaining row sets the base y, and each following row is placed
                    // one unit above the previous, so the spacing stays exact.
                    if (Key == 0)
                        lY = Row.transform.localPosition.y + lBaseDis;
                    lPos = Row.transform.localPosition;

                    Row.transform.localPosition = new Vector3(lPos.x, lY + Key, lPos.z);
                    Key++;
                }
            }
        }
        //移動蛇身
        else if (Snake.First)
        {
            // With MoveRow off, the rows stay still and the head moves up by the same amount
            // instead.
            Snake.First.MoveOffset(new Vector3(0, -lBaseDis, 0));
        }


        //左右移動與跳躍偵測及執行判斷
        if (Time.time > NextUpdateTime)
        {
            // Lane steps and jump ticks apply at most once per UpdateRate, except when
            // SnakeControll resets the timer.
            NextUpdateTime = Time.time + UpdateRate;

            Vector3 pOffset = Vector3.zero;
            // One BlockSize sideways per step; the sign of LeftRightTimes gives the direction, and
            // the counter returns to 0.
            if (LeftRightTimes > 0)
            {
                pOffset += new Vector3(BlockSize, 0, 0);
                LeftRightTimes--;
            }
            else if (LeftRightTimes < 0)
            {
                pOffset -= new Vector3(BlockSize, 0, 0);
                LeftRightTimes++;
            }
            else
            {
                // Jump ticks run only when no sideways step is pending.
                switch (JumpMode)
                {
                    case Mode.Mode1:
                        //跳躍
                        if (JumpTimes == 2)
                        {
                            // Mode1: the first tick moves the head by -JumpHeight on z and the
                            // second moves it back. Only the second tick reaches 0 and sets
                            // animation 6.
                            pOffset -= new Vector3(0, 0, JumpHeight);
                            JumpTimes--;

                            if (JumpTimes == 0)
                                if (Snake.First != null)
                                    Snake.First.Controll.SetInteger("animation", 6);
                        }
                        else if (JumpTimes == 1)
                        {
                            pOffset += new Vector3(0, 0, JumpHeight);
                            JumpTimes--;

                            if (JumpTimes == 0)
                                if (Snake.First != null)
                                    Snake.First.Controll.SetInteger("animation", 6);
                        }
                        break;
                    case Mode.Mode2:
                        //跳躍與翻滾
                        if (JumpTimes == 4 || JumpTimes == 3)
                        {
                            // Mode2: two ticks of -JumpHeight/2, then two of +JumpHeight/2, ending
                            // at the starting z. Animation 6 is set when the count reaches 0.
                            pOffset -= new Vector3(0, 0, JumpHeight / 2);
                            JumpTimes--;
                        }
                        else if (JumpTimes == 1 || JumpTimes == 2)
                        {
                            pOffset += new Vector3(0, 0, JumpHeight / 2);
                            JumpTimes--;
                        }

                        if (JumpTimes == 0)
                            if (Snake.First != null)
                                Snake.First.Controll.SetInteger("animation", 6);
                        break;
                }
            }

            // Move gets the head's target position every tick, even when the offset is zero.
            Snake.First.Move(Snake.First.transform.localPosition + pOffset);
        }
    }
    /// <summary>
    /// 左右方向Mode
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// Two-tick jump at full height.
        /// </summary>
        Mode1,
        /// <summary>
        /// Four-tick jump in half-height steps.
        /// </summary>
        Mode2
    }

    /// <summary>
    /// 場景生成類型
    /// </summary>
    public enum CreateModeEnum
    {
        /// <summary>
        /// 人工智慧建立地圖(開位置、開數量、開行數)
        /// </summary> 
        AI,
        /// <summary>
        /// 預製完成的物件(開位置)
        /// </summary>
        Prefabs
    }
}
