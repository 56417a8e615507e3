/*
 * Showroom for one character. SetData loads the character's body prefab and builds it in the
 * normal view, and the AR button rebuilds it under the AR or normal parent while switching
 * cameras, objects and the gyroscope. The player can rename the character, cycle its animations,
 * drag or rotate it, and capture the screen. A capture then plays a material effect on the shot
 * before share and close are enabled. While this window is open the play window is hidden, and it
 * is shown again on close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// 展間畫面
/// </summary>
public class ShowRoom : GeneralWnd<ShowRoom>
{
    [Header("拍照延遲")]
    public float CaptureDelayTime;

    //(T_UI)
    public GameObject ReturnBtn;
    public GameObject CaptureBtn;
    public GameObject ShareBtn;
    public GameObject Photo;
    public GameObject CaptureHide;
    public GameObject ActionShow;
    public GameObject CloseBtn;
    public GameObject Pen;
    public GameObject FingerDrag;
    public Camera Cam;
    public Transform ARBodyTransform;
    public Transform BodyTransform;
    public Transform RotationTarget;
    public Transform ARRotationTarget;
    public Transform ARBall;
    public Image ShareTexture;
    public Image Title;
    public Image BtnSprite;
    public Texture2D Noise;

    /// <summary>
    /// 角色動畫
    /// </summary>
    private Animator CharacterAnimator;
    /// <summary>
    /// 角色
    /// </summary>
    private Transform CharacterTransform;
    /// <summary>
    /// 角色資源
    /// </summary>
    private GameObject CharacterResources;
    public Text CharacterName;
    public InputField InputField;

    [Header("旋轉速度")]
    public float RotationSpeed = 1f;
    public Sprite[] TitleResources = new Sprite[0];

    /// <summary>
    /// 角色資料
    /// </summary>
    private GameDataReader._CHARACTER_ CharacterXml;


    /// <summary>
    /// Both hooks assume a play window exists.
    /// </summary>
    protected override void RefreshObj()
    {
        GeneralWnd<PlayWnd>.g_Self.gameObject.SetActive(false);
    }

    protected override void CloseObj()
    {
        GeneralWnd<PlayWnd>.g_Self.gameObject.SetActive(true);
    }
    private int AnimationIndex = 1;
    protected override void Ini()
    {
        base.Ini();

        UIEventListener.Get(ARBtn).onClick = () => ChangeARMode();
        BTUITools.LangImage(Title, TitleResources);


        InputField.onEndEdit = new InputField.SubmitEvent();
        InputField.onEndEdit.AddListener((string msg) =>
        {
            // An empty name saves nothing and restores the stored or default name in the label.
            if (string.IsNullOrEmpty(msg)) { UpdateCharacterName(); return; }
            BT.Network.Protocols.CharacterData CharacterData = GData.g_PlayerData.CharacterCol.GetData(CharacterXml.id);
            CharacterData.CharacterName = msg;
            GData.g_PlayerData.CharacterCol.UpdateData(CharacterData);
            UpdateCharacterName();
        });
        InputField.onValueChanged = new InputField.OnChangeEvent();
        InputField.onValueChanged.AddListener((string msg) =>
        {
            // Live preview only; nothing is saved until editing ends. The pen sits 80 units left
            // of half the text's preferred width, e.g. width 200 gives x = -180.
            CharacterName.text = msg;
            float halfWidth = CharacterName.preferredWidth / 2;
            Vector3 penPos = Pen.transform.localPosition;
            Pen.transform.localPosition = new Vector3(-halfWidth - 80, penPos.y, penPos.z);
        });
        UIEventListener.Get(CharacterName.gameObject).onClick = () => {
            InputField.ActivateInputField();
        };
        UIEventListener.Get(Pen).onClick = () => {
            InputField.ActivateInputField();
        };
        UIEventListener.Get(ActionShow).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            // AnimationIndex starts at 1, so clicks play 2, 3, 4, 5, 6, then 1, and the cycle
            // repeats.
            CharacterAnimator.SetInteger("animation", AnimationIndex++ % 6 + 1);
        };

        // These captured locals carry drag state between the press, exit and drag handlers below.
        bool IsDragCharacter = false;
        Vector3 offset = Vector3.zero;
        int TouchID = -1;
        UIEventListener.Get(FingerDrag).onPointerPressEvent = (p) =>
        {
            if (!IsAR)
            {
                // The offset between the pointer and the character's screen position is kept so
                // the character moves without snapping under the finger. Only a press within 120
                // pixels grabs it, and only for that pointer id.
                offset = Cam.WorldToScreenPoint(CharacterTransform.position) - new Vector3(p.position.x, p.position.y);

                if (offset.magnitude < 120)
                {
                    TouchID = p.pointerId;
                    IsDragCharacter = true;
                }
            }
        };
        UIEventListener.Get(FingerDrag).onPointerExitEvent = (p) =>
        {
            IsDragCharacter = false;
        };
        // With the AR view shown (IsAR false), a grab moves the character at its current screen
        // depth, and any other drag turns ARRotationTarget. With the normal view shown, drags turn
        // RotationTarget. Each event turns by a fixed RotationSpeed step whose sign comes only
        // from delta.x: rightward drags subtract it, and a zero delta adds it.
        UIEventListener.Get(FingerDrag).onDrag = (e) =>
        {
            if (!IsAR)
            {
                if (IsDragCharacter && TouchID == e.pointerId)
                {
                    Vector3 screenPos = Cam.WorldToScreenPoint(CharacterTransform.position);
                    screenPos = new Vector3(e.position.x + offset.x, e.position.y + offset.y, screenPos.z);
                    CharacterTransform.position = Cam.ScreenToWorldPoint(screenPos);
                }
                else
                {
                    ARRotationTarget.localEulerAngles += new Vector3(0f, (e.delta.x > 0 ? -RotationSpeed : RotationSpeed), 0f);
                }
            }
            else
            {
                RotationTarget.localEulerAngles += new Vector3(0f, (e.delta.x > 0 ? -RotationSpeed : RotationSpeed), 0f);
            }

        };

        UIEventListener.Get(ReturnBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
            MainScreen.ChangeWnd(() =>
            {
                MainScreen.CloseWnd();
                GeneralWnd<SelectCharacterWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/SelectCharacterWnd/SelectCharacterWnd");
                GeneralWnd<SelectCharacterWnd>.g_Self.ObjShow(true);
            });
        };

        UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
    }

    private void CaptureEvent()
    {

        // The capture button stays unwired until the photo is shared or closed, both of which
        // reassign this handler, so a second capture can't start while one is running or shown.
        UIEventListener.Get(CaptureBtn).onClick = null;
        CaptureHide.SetActive(false);
        GeneralWnd<AudioManager>.g_Self.PlaySound("CameraShutter");
        Rect rect = new Rect(0f, 0f, Screen.width - 1, Screen.height - 1);
        StartCoroutine(TalvoviaTool.CaptureByRect(CaptureDelayTime, rect, (Texture2D texture2D) =>
        {
            CaptureHide.SetActive(true);
            Photo.SetActive(true);
            StartCoroutine(CaptureEffect(ShareTexture, Noise, texture2D, () =>
            {
                UIEventListener.Get(ShareBtn).onClick = () =>
                {
                    GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
                    // The image is saved to a file, and that path is shared with an empty title,
                    // subject and message.
                    string imgPath = TalvoviaTool.SaveImage(texture2D);
                    string title = string.Empty;
                    string subject = string.Empty;
                    string message = string.Empty;
                    TalvoviaTool.ShareImage(imgPath, subject, title, message);
                    Photo.SetActive(false);
                    UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
                };

                UIEventListener.Get(CloseBtn).onClick = () =>
                {
                    Photo.SetActive(false);
                    GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
                    UIEventListener.Get(CaptureBtn).onClick = CaptureEvent;
                };

            }));
        }));
    }
    /// <summary>
    /// Sets the captured texture and noise on the image's material. Each frame it then writes
    /// _Level from TalvoviaTool.Lerp(1, 0, t), with t as the accumulated frame time. The loop ends
    /// on the first frame the level is at or below 0, and only then runs CallBack.
    /// </summary>
    public static IEnumerator CaptureEffect(Image TargetImage, Texture Noise, Texture2D texture2D, System.Action CallBack)
    {
        Material m = TargetImage.material;
        m.mainTexture = texture2D;
        m.SetTexture("_NoiseTex", Noise);
        m.SetFloat("_Edges", 0f);
        TargetImage.material = m;
        float t = 0;
        while (true)
        {
            float level = TalvoviaTool.Lerp(1, 0, t);
            m.SetFloat("_Level", level);
            t += Time.deltaTime;
            if (level <= 0)
                break;
            yield return new WaitForEndOfFrame();
        }
        if (CallBack != null)
            CallBack();
    }

    private void UpdateCharacterName()
    {
        //(showRoom.UI.Character設置面板)
        BT.Network.Protocols.CharacterData CharacterData = GData.g_PlayerData.CharacterCol.GetData(CharacterXml.id);
        /*暱稱 如果是空的話就用預設名稱*/
        CharacterName.text = string.IsNullOrEmpty(CharacterData.CharacterName) ?
            CharacterXml.CharacterName : CharacterData.CharacterName;

        // The pen is placed the same way as in the live preview, so it follows the shown name's
        // width.
        float halfWidth = CharacterName.preferredWidth / 2;
        Vector3 penPos = Pen.transform.localPosition;
        Pen.transform.localPosition = new Vector3(-halfWidth - 80, penPos.y, penPos.z);

    }

    /// <summary>
    /// Sets the character data the name handlers read. Once the body prefab at
    /// "Character/{id}/body" loads, ChangeARMode builds the first instance. Until then
    /// CharacterTransform stays null, which Update checks for.
    /// </summary>
    public void SetData(GameDataReader._CHARACTER_ characterXml)
    {
        CharacterXml = characterXml;
        UpdateCharacterName();
        ResourcesLoadManager.LoadAsync("Character/" + characterXml.id + "/body", (obj) =>
        {
            CharacterResources = obj as GameObject;
            ChangeARMode();
        });
    }

    /// <summary>
    /// ChangeARMode builds the view for the current value and then flips it, so the first call from
    /// SetData builds the normal view and leaves this true. At rest, true means the normal view is
    /// shown and false means the AR view is shown.
    /// </summary>
    private bool IsAR = false;

    public GameObject ARObj;
    public GameObject ARCam;
    public GameObject NormalObj;
    public GameObject ARBtn;
    /// <summary>
    /// Only while the AR view is shown, the character's x rotation follows gravity. (gravity.y + 1)
    /// / 2 maps y from -1..1 onto 0..1, e.g. y = 0 gives 0.5. gravity.z at or below 0 uses
    /// endpoints 0 and 180, and above 0 uses 360 and 180.1.
    /// </summary>
    private void Update()
    {
        //旋轉Player
        if (!IsAR)
        {
            Gyroscope gyroscope = Input.gyro;
            Vector3 gravity = gyroscope.gravity;
            float x = 0, y = 0, z = 0;
            if (gravity.z <= 0)
            {
                x = TalvoviaTool.Lerp(0, 180, (gravity.y + 1) / 2);
            }
            else if (gravity.z >= 0)
            {
                x = TalvoviaTool.Lerp(360, 180.1f, (gravity.y + 1) / 2);
            }
            if (CharacterTransform)
            {
                CharacterTransform.localEulerAngles = new Vector3(x, y, z);
            }
        }
    }

    public void ChangeARMode()
    {
        // On a device without a gyroscope the AR view is never built; nothing changes and the flag
        // stays as it is.
        if (IsAR == true && !SystemInfo.supportsGyroscope)
        {
            return;
        }
        Input.gyro.enabled = IsAR;
        ARCam.SetActive(IsAR);
        ARObj.SetActive(IsAR);
        NormalObj.SetActive(!IsAR);
        Cam.clearFlags = IsAR ? CameraClearFlags.Nothing : CameraClearFlags.Skybox;

        // The previous instance is destroyed only once an animator was found on it; the first call
        // has none.
        if (CharacterAnimator != null) Destroy(CharacterTransform.gameObject);
        // The character is re-instantiated under the parent for the view being built, so a drag
        // position or rotation from the other view doesn't carry over.
        GameObject temp = Instantiate(CharacterResources, IsAR ? ARBodyTransform : BodyTransform);
        CharacterAnimator = temp.GetComponentInChildren<Animator>();
        CharacterTransform = temp.transform;

        CharacterName.gameObject.SetActive(!IsAR);
        Pen.SetActive(!IsAR);

        if (IsAR == false)
        {
            BtnSprite.color = new Color(237f / 255f, 237f / 255f, 237f / 255f, 255f);
            ARBall.localPosition = new Vector3(-82f, 2f, 10f);
            //切換成T台模式需要歸零攝影機狀態
            Cam.transform.localPosition = Vector3.zero;
            Cam.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            BtnSprite.color = new Color(249f / 255f, 122f / 255f, 90f / 255f, 255f);
            ARBall.localPosition = new Vector3(20f, 2f, 10f);

            /*如果是第一次進入AR模式*/
            /*跳出Tip 新手導引*/
            if (PlayerPrefs.GetInt("IsFirstAR", 0) == 0)
            {
                // The flag is stored before the tip appears, so the tip shows only on the first AR
                // entry per stored preferences; tapping it destroys it.
                PlayerPrefs.SetInt("IsFirstAR", 1);
                GameObject TipAR = Instantiate(Resources.Load("ResGUI/Unit/TipAR") as GameObject, MainScreen.g_Self.transform);
                TipAR.SetActive(true);
                UIEventListener.Get(TipAR).onClick = () =>
                {
                    Destroy(TipAR);
                };
            }
        }

        IsAR = !IsAR;
    }
}
