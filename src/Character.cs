/*
 * Draws one card in the character-select grid and sets its action button from the player's
 * ownership record for the card's config id. SetData loads the picture asynchronously, sets the
 * tag and the lock, and hands the owned record, or null, to SetBtn. SetBtn picks Select or Edit
 * for an owned character, and otherwise one of four unlock buttons chosen by obtain type. The
 * static UsingCharacter points at the card last drawn as in use; selecting another card swaps the
 * IsUsing flags, redraws both cards and rebuilds PlayWnd. Unlock handlers call GiveCharacter to
 * store a new record, then SetBtn to redraw the card as owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Character : GeneralObj {
    /// <summary>
    /// Shared by all cards. SetEditBtn sets it, so it holds the card most recently drawn for the
    /// in-use character, and the Select handler reads it to find the record whose IsUsing flag must
    /// be cleared.
    /// </summary>
    private static Character UsingCharacter;
    //資料
    public GameObject      TagFree;
    public GameObject      TagRare;
    public GameObject      Lock;
    public GameObject      CoinIcon;
    public GameObject      ViewBtn;
    public GameObject      UseTag;
    public GameObject      Hide;
    public GameObject      PointMark;
    public GameObject      NewObj;

    public Sprite          CommunityBtnSprite;
    public Sprite          RankPointBtnSprite;
    public Sprite          EditBtnSprite;
    public Sprite          CoinBtnSprite;
    public Sprite          PurchaseBtnSprite;
    public Sprite          SelectBtnSprite;
    public Outline         CommunityBtnOutline;
    public Outline         RankPointBtnOutline;
    public Outline         EditBtnOutline;
    public Outline         CoinBtnOutline;
    public Outline         PurchaseBtnOutline;
    public Outline         SelectBtnOutline;
    public Image           Pic;
    public Image           BtnImage;
    public Text            BtnText;
    public Text            IDText;
    public Outline         TextOutline;
    /// <summary>
    /// Config record for this card. SetData sets it, and LoadPic and every click handler read it,
    /// so SetData must run before any of them.
    /// </summary>
    private GameDataReader._CHARACTER_ CharacterXml;

    public enum ActionDefine :int {
        Sit     = 1,//第１個動畫
        Idle    = 2,//第２個動畫做正規
        Walk    = 3,
        Jump    = 4,
        Victory = 5,
        Run     = 6
    }


    /// <summary>
    /// Can be called again to redraw the card after its ownership changes. PointMark is hidden
    /// first because only SetRankPointBtn turns it back on.
    /// </summary>
    public void SetData(GameDataReader._CHARACTER_ characterXml) {
        PointMark.SetActive(false);
        CharacterXml = characterXml;
        BT.Network.Protocols.CharacterData characterData = GData.g_PlayerData.CharacterCol.GetData(CharacterXml.id);
        //初始化資料
        LoadPic();

        // The tag depends only on obtain type, so an owned Community character still shows its
        // tag.
        SetTag(CharacterXml.CharacterObtainType);
        SetLock(characterData == null);

        //設定Btn
        SetBtn(characterData);
    }

    /// <summary>
    /// NewObj and Lock are reset first, so a redraw after an unlock clears the lock and shows
    /// NewObj from the record's IsNew flag.
    /// </summary>
    private void SetBtn(BT.Network.Protocols.CharacterData characterData) {
        NewObj.SetActive(false);
        Lock.SetActive(false);
        // The id is left-padded with zeros to three digits: 7 becomes "007", 42 becomes "042", and
        // 1234 stays "1234".
        IDText.text = CharacterXml.id.ToString().PadLeft(3, '0');

        //是已擁有此角色
        if (characterData!=null) {
            NewObj.SetActive(characterData.IsNew);
            if (characterData.IsUsing) SetEditBtn();
            else SetSelectBtn();
        //是沒有擁有此角色
        } else {
            Lock.SetActive(true);
            // Obtain types outside these four cases leave the button's sprite, text and click
            // handler unchanged.
            switch (CharacterXml.CharacterObtainType) {
                //直接用金幣獲得
                case DEFINE.CharacterObtainTypeEnum.Coin: SetCoinBuyBtn();     break;
                //推文追蹤後獲得
                case DEFINE.CharacterObtainTypeEnum.Community: SetCommunityBtn();  break;
                //用排名點數獲得
                case DEFINE.CharacterObtainTypeEnum.RankPoint: SetRankPointBtn();  break;
                //金錢購得
                case DEFINE.CharacterObtainTypeEnum.Purchase: SetPurchaseBtn(); break;
            }
        }
    }

    private void SetSelectBtn() {
        UseTag.SetActive(false);
        ViewBtn.SetActive(true);
        CoinIcon.SetActive(false);

        BtnImage.sprite = SelectBtnSprite;
        BtnText.text = GameDataReader._STRINGDATA_.GetString(1014u);
        TalvoviaTool.CopyOutLine(TextOutline, SelectBtnOutline);

        // Both flags are written to the collection before either card is redrawn, because SetData
        // reads ownership back from the collection. Redrawing this card runs SetEditBtn, which
        // makes it the new UsingCharacter.
        UIEventListener.Get(BtnImage.gameObject).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            //關閉目前使用角色的Editbtn
            BT.Network.Protocols.CharacterData selectedData = GData.g_PlayerData.CharacterCol.GetData(this.CharacterXml.id);
            selectedData.IsUsing = true;
            selectedData.IsNew = false;
            BT.Network.Protocols.CharacterData usingData = GData.g_PlayerData.CharacterCol.GetData(UsingCharacter.CharacterXml.id);
            usingData.IsUsing = false;
            // The new in-use record and the old one are passed to UpdateData in one call.
            GData.g_PlayerData.CharacterCol.UpdateData(selectedData, usingData);


            // The row in use may be gone with a closed window; the new window's row reads the data.
            if (UsingCharacter) UsingCharacter.SetData(UsingCharacter.CharacterXml);
            //打開自己此角色的Editbtn
            this.SetData(this.CharacterXml);

            // PlayWnd is destroyed and created again after the switch, then shown.
            GeneralWnd<PlayWnd>.DestroyWnd();
            GeneralWnd<PlayWnd>.Create(GeneralWnd<GameMainObj>.g_Self.transform, "ResGUI/PlayWnd/PlayWnd");
            GeneralWnd<PlayWnd>.g_Self.ObjShow(true);
        };
        UIEventListener.Get(ViewBtn).onClick =()=>{
            CreateShowRoom();
        };
    }
    /// <summary>
    /// The window swap runs inside the ChangeWnd callback. ShowRoom gets this card's config only
    /// after it has been created and shown.
    /// </summary>
    private void CreateShowRoom() {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
        
        MainScreen.ChangeWnd(() => {
            MainScreen.CloseWnd();
            GeneralWnd<ShowRoom>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/SelectCharacterWnd/ShowRoom");
            GeneralWnd<ShowRoom>.g_Self.ObjShow(true);
            GeneralWnd<ShowRoom>.g_Self.SetData(this.CharacterXml);
        });
    }
    private void SetEditBtn() {
        UseTag.SetActive(true);
        ViewBtn.SetActive(true);
        CoinIcon.SetActive(false);

        BtnImage.sprite = EditBtnSprite;
        BtnText.text = GameDataReader._STRINGDATA_.GetString(1013u);
        TalvoviaTool.CopyOutLine(TextOutline, EditBtnOutline);

        // Marks this card as the one in use, for the Select handlers of the other cards.
        UsingCharacter = this;
        // Clicking the in-use card's button only plays the click sound.
        UIEventListener.Get(BtnImage.gameObject).onClick = delegate {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
        };
        UIEventListener.Get(ViewBtn).onClick =()=>{
            CreateShowRoom();
        };
    }
    private void SetCommunityBtn() {
        CoinIcon.SetActive(false);
        
        BtnImage.sprite = CommunityBtnSprite;
        // The string id is offset by the language index: index 0 reads 1015 and index 1 reads
        // 1016. The same index picks the link opened below.
        BtnText.text = GameDataReader._STRINGDATA_.GetString((uint)(1015 + BTUITools.LangIndex));
        TalvoviaTool.CopyOutLine(TextOutline, CommunityBtnOutline);

        UIEventListener.Get(BtnImage.gameObject).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            Application.OpenURL(GeneralWnd<ParameterManager>.g_Self.UrlLinks[BTUITools.LangIndex]);
            // The effect loads asynchronously, so the card is usually granted and redrawn by the
            // lines below before the effect appears. The effect is placed at this card's local
            // origin.
            ResourcesLoadManager.LoadAsync("Particles/PA_CharacterOpen", (obj) => {
                GameObject effect = Instantiate(obj as GameObject, transform);
                effect.transform.localPosition = Vector3.zero;
            });
            // The character is granted as soon as the link is opened, and the card is redrawn as
            // owned.
            BT.Network.Protocols.CharacterData newCharacter = GiveCharacter(CharacterXml);
            SetBtn(newCharacter);
        };
    }
    private void SetRankPointBtn() {
        PointMark.SetActive(true);
        CoinIcon.SetActive(false);
        
        BtnImage.sprite = RankPointBtnSprite;
        // The required rank points are formatted into the label. This button never unlocks the
        // character; it only opens a tip comparing the account's GamePoint with that requirement.
        BtnText.text = GameDataReader._STRINGDATA_.GetString(1012u, new object[] { CharacterXml.CharacterObtainValue });
        TalvoviaTool.CopyOutLine(TextOutline, RankPointBtnOutline);

        UIEventListener.Get(BtnImage.gameObject).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            TipWnd.CreateTipWnd(
                "ResGUI/Unit/TipPoints",
                GeneralWnd<SelectCharacterWnd>.g_Self.transform,
                Vector3.zero,
                () => {
                },
                new string[] {
                CharacterXml.CharacterObtainValue.ToString(),
                GameDataReader._STRINGDATA_.GetString(1019u, new object[] {
                   GData.g_PlayerData.GetAccount().GamePoint,
                   CharacterXml.CharacterObtainValue
                })
                });
        };
    }
    private void SetCoinBuyBtn() {
        CoinIcon.SetActive(true);

        BtnImage.sprite = CoinBtnSprite;
        // For coin characters the button label is the price itself.
        BtnText.text = CharacterXml.CharacterObtainValue.ToString();
        TalvoviaTool.CopyOutLine(TextOutline, CoinBtnOutline);

        UIEventListener.Get(BtnImage.gameObject).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
            // With Money at least the price, for example 500 against a price of 300, the character
            // is granted and Money is saved as 200.
            BT.Network.Protocols.DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
            //沒錢
            if (account.Money < CharacterXml.CharacterObtainValue) {
            } else {
                ResourcesLoadManager.LoadAsync("Particles/PA_CharacterOpen", (obj) => {
                    GameObject effect = Instantiate(obj as GameObject, transform);
                    effect.transform.localPosition = Vector3.zero;
                }); GeneralWnd<AudioManager>.g_Self.PlaySound("UnlockCharacter");
                //交換控制權-------------------------------
                BT.Network.Protocols.CharacterData newCharacter = GiveCharacter(CharacterXml);
                SetBtn(newCharacter);
                //寫回-------------------------------
                account.Money -= CharacterXml.CharacterObtainValue;
                GData.g_PlayerData.UpdateData(account);
                // GiveCharacter has already refreshed the coin text, but before the deduction, so
                // this second refresh shows the reduced total.
                GeneralWnd<SelectCharacterWnd>.g_Self.UpdateCoinText();
            }
        };
    }

    /// <summary>
    /// 給玩家角色
    /// </summary>
    public static BT.Network.Protocols.CharacterData GiveCharacter(GameDataReader._CHARACTER_ characterxml) {
        // Builds a fresh ownership record with an empty name and IsNew set, then stores it. The
        // coin-text refresh goes through SelectCharacterWnd.g_Self, so that window must exist.
        // Callers redraw the card themselves with the returned record.
        BT.Network.Protocols.CharacterData newCharacterData = new BT.Network.Protocols.CharacterData();
        newCharacterData.Xid = characterxml.id;
        newCharacterData.CharacterName = string.Empty;
        newCharacterData.IsNew = true;
        GData.g_PlayerData.CharacterCol.UpdateData(newCharacterData);
        GeneralWnd<SelectCharacterWnd>.g_Self.UpdateCoinText();
        return newCharacterData;
    }

    private void SetPurchaseBtn() {
        CoinIcon.SetActive(false);
        BtnImage.sprite = PurchaseBtnSprite;
        // For Purchase characters, CharacterObtainValue is the key of the store product, whose
        // Price string becomes the label.
        GameDataReader._PRODUCT_ product = GameDataReader.XmlData<uint, GameDataReader._PRODUCT_>.GetData((uint)CharacterXml.CharacterObtainValue);
        BtnText.text = product.Price;
        TalvoviaTool.CopyOutLine(TextOutline, PurchaseBtnOutline);

        // The click handler is attached only after the wait-window prefab has loaded. Until then
        // the button keeps whatever handler it had, and a freshly built card has none.
        ResourcesLoadManager.LoadAsync("ResGUI/Unit/IAPWaitWnd", (Obj) => {
            //人物物件可能會在操作前關閉(物件等待讀取時)
            if (this == null) return;
            UIEventListener.Get(BtnImage.gameObject).onClick = () => {
                GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");
                //人物物件可能會在操作前關閉(物件讀取時)
                if (this == null) return;
                // The wait window is placed under GameMainObj at z 1000 and is removed in the Buy
                // callback, whether the purchase succeeds or fails.
                GameObject WaitWnd = Instantiate(Obj as GameObject);
                WaitWnd.transform.parent = GeneralWnd<GameMainObj>.g_Self.transform;
                WaitWnd.transform.localEulerAngles = Vector3.zero;
                WaitWnd.transform.localPosition = new Vector3(0, 0, 1000);
                Store.Instance.Buy(product.ProductID, (isSuccess, productdata) => {
                    // The wait window may already have been destroyed along with its parent.
                    if (WaitWnd != null) Destroy(WaitWnd);
                    if (isSuccess) {
                        // A successful purchase also triggers ad removal.
                        BTUITools.AnyPurchaseRemoveAd();
                        ResourcesLoadManager.LoadAsync("Particles/PA_CharacterOpen", (obj) => {
                            GameObject effect = Instantiate(obj as GameObject, transform);
                            effect.transform.localPosition = Vector3.zero;
                        });GeneralWnd<AudioManager>.g_Self.PlaySound("UnlockCharacter");

                        // Ownership is recorded even if the card has been destroyed in the
                        // meantime; only the redraw below checks that the card still exists.
                        BT.Network.Protocols.CharacterData newCharacter = GiveCharacter(CharacterXml);
                        //交換控制權-------------------------------
                        //要處理購買完後遊戲中如果關閉此角色視窗時//人物物件可能會在操作前關閉
                        if(this != null) 
                        SetBtn(newCharacter);
                    }
                });
            };
        });
    }

    private void SetLock(bool IsLock) { Lock.SetActive(IsLock); }

    /// <summary>
    /// Only Community and Purchase characters get a tag; every other type has both tags hidden.
    /// </summary>
    private void SetTag(DEFINE.CharacterObtainTypeEnum type) {
        TagFree.SetActive(false);
        TagRare.SetActive(false);
        switch (type) {
            case DEFINE.CharacterObtainTypeEnum.Community: TagFree.SetActive(true); break;
            case DEFINE.CharacterObtainTypeEnum.Purchase:  TagRare.SetActive(true); break;
        }
    }

    private void LoadPic() {
        ResourcesLoadManager.LoadAsync(
            "Character/" + CharacterXml.id + "/pic",
            OnPicLoaded);
    }

    /// <summary>
    /// A null load result is ignored. The loaded texture is copied with Instantiate and wrapped in
    /// a sprite that covers the whole texture, with its pivot at the bottom-left corner. Pic is
    /// checked because the card may be destroyed while the load is pending.
    /// </summary>
    private void OnPicLoaded(UnityEngine.Object obj) {
        if (obj == null) return;
        Texture2D texture = Instantiate(obj) as Texture2D;
        Sprite sprite = Sprite.Create(
                texture,
                new Rect(0, 0, texture.width, texture.height),
                Vector2.zero
                );
        if (Pic) Pic.sprite = sprite;
    }
}
