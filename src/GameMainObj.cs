/*
 * Starts the game as a singleton window. Start activates the rank service, applies app settings
 * and language, starts the data-loading chain and then initializes ads. The chain runs in a fixed
 * order: the version file, then the settings tables, then the connection file, then the system
 * windows, player data and the splash screen. When the splash starts, CreateWnd opens the window
 * chosen by WndMode. Each load step first points XmlData.GetXmlTextReader at its own source, so
 * the steps must stay in this order.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GameDataReader;
using BT.Network;
using BT.Network.Protocols;
using TalvoviaCore;
using TalvoviaAd;

public class GameMainObj : GeneralWnd<GameMainObj> {
	public enum DATA_MODE {
		LOCAL = 0,
		PRELOAD,
		CACHE
	}

	/// <summary>
	/// Chooses the first window that CreateWnd opens.
	/// </summary>
	public enum Mode{
		Default,
		PlayWnd,
		Store,
		SelectCharacterWnd,
		Test,
	}

	public bool TestMode{ get{return false;} }
	public static string text=string.Empty;
	public static AssetBundle XmlAsset;

	public GameMainObj.Mode WndMode = GameMainObj.Mode.Default;

	[Header("是否清除存檔")]
	public bool IsClearSaveData = false;
	[Header("是否顯示字串表ID")]
	public bool IsShowStringID = false;
	[Header("是否測試模式")]
	public bool IsTestMode = false;
	[Header("是否使用伺服器")]
	public bool UseServer = false;

	public CanvasScaler canvasScaler;

	void OnGUIT()
	{
		int nScreenWidth = Screen.width;
		int nScreenHeight = Screen.height;
		
		GUIStyle style = new GUIStyle();
		Rect rect = new Rect(0, 0, nScreenWidth, nScreenHeight);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = (nScreenHeight<<1)/50;
		style.normal.textColor = Color.red ;
		GUI.Label(rect, GameMainObj.text, style);
	}

	protected override void Awake()
	{
		// Set in Awake so other objects can use g_Self from their Start; AnimalController runs its
		// loads there.
		g_Self = this;

	}

	IEnumerator Start ()
	{
		// Waits for ActiveRankSystem, which returns about a second after activation without
		// waiting for the login result.
		yield return StartCoroutine (ActiveRankSystem ());
		ApplicationSetting();
		// A saved "lang" preference is used before the system language; the index selects both the
		// string path and BTUITools.LangIndex.
		BTUITools.LangIndex = PlayerPrefs.GetInt("lang", GetDefaultLang());
		_STRINGDATA_.LangPath = DEFINE.ALL_DEFINE.Lang[BTUITools.LangIndex];
		_STRINGDATA_.IsShowID = false;
		ReadData();
		ActiveAdSystem();
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.K)) {
			DateTime day = UnbiasedTime.Instance.Now ();
			string dirPath = "C:/screenshots/";
			string name = day.Year+"_"+day.Month+"_"+day.Day+"_"+day.Hour+"_"+day.Minute+"_"+day.Second+".png";
			if (!Directory.Exists (dirPath)) {
				Directory.CreateDirectory (dirPath);
			}
			// Saves at twice the screen resolution; the file name uses date and time parts without
			// zero padding.
			ScreenCapture.CaptureScreenshot (dirPath+name,2);
		}
	}

	IEnumerator ActiveRankSystem(){
		Rank rank = Rank.Instance;
		rank.Activate();
		yield return new WaitForSeconds (1);
		Rank.Instance.Login (success=>{
			System.Console.Write("RankLogin : "+success);
		});
		yield break;
	}

	private void ReadData()
	{
		LoadVersion();
	}

    private void LoadVersion()
    {
        ResourcesLoader.LoadVersion("version/version", ReadVersion);
    }

    private void ReadVersion(UnityEngine.Object aObject)
    {
        XmlAsset = aObject as AssetBundle;
        // This reader ignores filename and always returns the text of the object that was just
        // loaded.
        XmlData.GetXmlTextReader = (filename) =>
        {
            TextAsset textAsset = (TextAsset)aObject;
            StringReader textReader = new StringReader(textAsset.text);
            return new XmlTextReader(textReader);
        };
        _VERSION_.Reader("version");
        Console.Write("版本讀取完成");
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
        LoadXml();
    }

    private void LoadXml()
    {
		ReadXml(null);
    }

    private void ReadXml(UnityEngine.Object aObject)
    {
        XmlAsset = aObject as AssetBundle;
        XmlData.GetXmlTextReader = (filename) =>
        {
            // Tables are read from Resources under "setting/" plus the table name.
            TextAsset textAsset = (TextAsset)Resources.Load("setting/"+filename);
            StringReader textReader = new StringReader(textAsset.text);
            return new XmlTextReader(textReader);
        };
        XmlData.ReadXmlData();
        Console.Write("表格讀取完成");
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		XmlAsset = null;
		ReadConnect (null);
    }

	private void ReadConnect(UnityEngine.Object aObject)
	{
		XmlAsset = aObject as AssetBundle;
		XmlData.GetXmlTextReader = (filename) =>
		{
			// Connection data is read from Resources under "connection/".
			TextAsset textAsset = (TextAsset)Resources.Load("connection/"+filename);
			StringReader textReader = new StringReader(textAsset.text);
			return new XmlTextReader(textReader);
		};
        _CONNECTION_.Reader("connection");
        Console.Write("連線檔讀取完成");
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        CreateSystemWnd();
    }

    void ActiveAdSystem() {
		AdvertisementManager.Initialize ();
    }

	void ApplicationSetting()
	{
		Application.targetFrameRate = 60;
		Application.runInBackground = true;
	}
	
	void SetPlayerData()
	{
		Console.Write("玩家資料設定中..");
		GData.Ini ();
	}
	
	//menu
	void StartSplash()
	{		
		GeneralWnd<Splash>.Create(transform,"ResGUI/UI/Splash", new Vector3(0,0,-3000));
		GeneralWnd<Splash>.g_Self.OnStart = () =>
		{
			// The first window is built when the splash starts; the splash destroys itself when it
			// finishes.
			CreateWnd();		
		};		
		GeneralWnd<Splash>.g_Self.OnFinish = () =>
		{
			GeneralWnd<Splash>.DestroyWnd();
		};
		GeneralWnd<Splash>.g_Self.ObjShow(true);
	}

	void CreateSystemWnd()
	{
		if (UseServer) {
			gameObject.AddComponent<NetWorkTask> ();
			NetWorkTask.g_Self.ObjShow (true);
		}
		GeneralWnd<MainScreen>.Create(transform,"ResGUI/MainScreen/MainScreen");
		GeneralWnd<MainScreen>.g_Self.ObjShow(true);

		GeneralWnd<ParameterManager>.Create(transform,"ResGUI/ParameterManager/ParameterManager");
		GeneralWnd<ParameterManager>.g_Self.ObjShow(true);
		// ParameterManager is created before its IsGoopay is read; later code such as UpdateADCoin
		// also reads ParameterManager.g_Self.
		GameDataReader._PRODUCT_.IsGoopay = ParameterManager.g_Self.IsGoopay;

		MainWnd.UpdateSound();
		// Player data is set up after the system windows exist and before the splash starts.
		SetPlayerData();		
		StartSplash();
	}

	void CreateWnd()
	{
		// ReadConnect leaves the reader on "connection/", so this points it back to "setting/" for
		// later table reloads.
		SetXmlReloadFunc ();
		Store store = Store.Instance;
		store.CallBack = (success,p) => {
			SettingWnd.Restore(p);
		};


		switch (WndMode) {
		case Mode.SelectCharacterWnd:
			MainScreen.ChangeWnd(()=>{
				Splash.DestroyWnd();
				SelectCharacterWnd.Create (MainScreen.g_Self.transform, "ResGUI/SelectCharacterWnd/SelectCharacterWnd");
				SelectCharacterWnd.g_Self.ObjShow (true);
			});
			break;
		case Mode.Default:
			MainScreen.ChangeWnd (()=>{
				PlayWnd.Create(transform,"ResGUI/PlayWnd/PlayWnd");
				PlayWnd.g_Self.ObjShow(true);
                // With a server, the login page opens first; otherwise the main window opens
                // directly, and any exception while creating it is only logged.
                if (UseServer)
                {
                    LoginWnd.Create(MainScreen.g_Self.transform, "ResGUI/Unit/LoginPage");
                    LoginWnd.g_Self.ObjShow(true);
                }
                else
                {
                    try
                    {
                        MainWnd.Create(MainScreen.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                        MainWnd.g_Self.ObjShow(true);
                    }
                    catch (Exception ex)
                    {
                        Console.Write(ex);
                    }
                }
			});
			break;
		case Mode.PlayWnd:
			// Opens PlayWnd directly, without the MainScreen.ChangeWnd step the other modes use.
			PlayWnd.Create(transform,"ResGUI/PlayWnd/PlayWnd");
			PlayWnd.g_Self.ObjShow(true);
			break;
		case Mode.Store:
			MainScreen.ChangeWnd(()=>{
				Splash.DestroyWnd();
				ResourcesLoadManager.LoadAsync("ResGUI/Unit/Test",(UnityEngine.Object obj)=>{
					GameObject temp =Instantiate(obj as GameObject,transform);
					temp.transform.localPosition = Vector3.zero;
				});
			});
			break;
		case Mode.Test:
			Test.Create(transform, "ResGUI/Unit/Test",new Vector3(0,0,100));
			Test.g_Self.ObjShow(true);
			break;
		}
	}

	public static int GetDefaultLang(){
		// Traditional and generic Chinese map to 1, Simplified Chinese to 2, Japanese to 3, and
		// every other language to 0.
		switch (Application.systemLanguage) {
		case SystemLanguage.ChineseTraditional:
		case SystemLanguage.Chinese:
			return 1;
		case SystemLanguage.ChineseSimplified:
			return 2;
		case SystemLanguage.Japanese:
			return 3;
		case SystemLanguage.English:
			return 0;
		default:
			return 0;
		}
	}

	/// <summary>
	/// 設定當表格重新讀取 讀取的方式
	/// </summary>
	void SetXmlReloadFunc(){
		XmlData.GetXmlTextReader = (filename) =>
		{
			TextAsset textAsset = (TextAsset)Resources.Load("setting/"+filename);
			StringReader textReader = new StringReader(textAsset.text);
			return new XmlTextReader(textReader);
		};
	}

}
