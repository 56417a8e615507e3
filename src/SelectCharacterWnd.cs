/*
 * Lists every character config as a Character card inside a scroll view, and shows the account's
 * coins. Ini wires the ad-coin reward, the shop and return buttons, and loads the card prefab. A
 * coroutine on GameMainObj then builds one card per frame. Each card adds a visibility closure to
 * OnScrollValueChange, and the scroll listener bound in UpdateCoinText runs that delegate. Cards
 * call UpdateCoinText back after unlocks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectCharacterWnd : GeneralWnd<SelectCharacterWnd> {
    public GameObject ReturnBtn;

    public GameObject ADCoinBtn;
    public GameObject ShopWndBtn;
    public Text CoinNumText;
    public Text ADCoin;

    public Transform CharacterParent;
    public GridLayoutGroup CharacterGrid;
    private GameObject CharacterResources;
    public ScrollRect Scroll;
    private System.Action OnScrollValueChange;

    /// <summary>
    /// Every call removes all scroll listeners and binds a single one. That listener reads
    /// OnScrollValueChange when it fires, so cards added later are still included.
    /// </summary>
    public void UpdateCoinText() {
        //設定可視方式
        Scroll.onValueChanged.RemoveAllListeners();
        Scroll.onValueChanged.AddListener((v2) => {
            if (OnScrollValueChange != null)
                OnScrollValueChange();
        });
        CoinNumText.text = GData.g_PlayerData.GetAccount().Money.ToString();
    }

    protected override void Ini() {
        base.Ini();
        UpdateCoinText();
        BTUITools.UpdateADCoin(
            gameObject,
            ADCoinBtn,
            ADCoin,
            () => {
                BT.Network.Protocols.DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
                int OldNum = account.Money;
                // The reward is added and saved at once. OldNum and NewNum are kept so the label
                // can count from, say, 100 to 150 after the coin effect; UpdateCoinText then
                // writes the exact total.
                account.Money += GeneralWnd<ParameterManager>.g_Self.ADCoin;
                int NewNum = account.Money;
                GData.g_PlayerData.UpdateData(account);

                GetCoinEffect effect = GetCoinEffect.Create("Coin/CoinEffect", transform);
                effect.transform.localPosition = new Vector3(0, 0, -500);
                effect.StartShow(
                    CoinNumText.transform,
                    () => {
                        BTUITools.UpdateTextEffect(
                            CoinNumText,
                            OldNum,
                            NewNum,
                            string.Empty,
                            () => {
                                UpdateCoinText(); },
                      0.5f);
                    });
            });

        UIEventListener.Get(ShopWndBtn).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
            MainScreen.ChangeWnd(
                () => {
                    GeneralWnd<SelectCharacterWnd>.DestroyWnd();
                    GeneralWnd<ShopWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/ShopWnd/ShopWnd", new Vector3(0, 0, 1));
                    GeneralWnd<ShopWnd>.g_Self.ObjShow(true);
                });
        };
        ResourcesLoadManager.LoadMultipleAsync(new string[] { "ResGUI/SelectCharacterWnd/Character" },
            (Objs) => {
                CharacterResources = Objs[0] as GameObject;
                // The coroutine runs on GameMainObj, not on this window, so it can outlive the
                // window; that is why the loop checks CharacterParent and this before touching
                // them.
                GeneralWnd<GameMainObj>.g_Self.StartCoroutine(CreateCharacters());
            });

        UIEventListener.Get(this.ReturnBtn).onClick = () => {
            GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
            MainScreen.ChangeWnd(() => {
                GeneralWnd<SelectCharacterWnd>.DestroyWnd();
                GeneralWnd<MainWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                GeneralWnd<MainWnd>.g_Self.ObjShow(true);
            });
        };
    }
    private IEnumerator CreateCharacters() {
        foreach (System.Collections.Generic.KeyValuePair<uint, GameDataReader._CHARACTER_> Xml in GameDataReader.XmlData<uint, GameDataReader._CHARACTER_>.m_Datas) {
            if (this.CharacterParent) {
                Character character = GameObject.Instantiate<GameObject>(CharacterResources).GetComponent<Character>();
                character.transform.SetParent(CharacterParent);
                TalvoviaTool.GameObjectIni(character);
                character.SetData(Xml.Value);
                character.ObjShow(true);
                character.name = Xml.Key.ToString();
                // Each closure captures its own card. Hide is turned on while the card's world y
                // lies strictly between -850 and 790: at y 0 it is on, and at y 900 it is off.
                OnScrollValueChange += () => {
                    float posY = character.transform.position.y;
                    character.Hide.SetActive(posY < 790 && posY > -850);
                };
            }
            // Builds one card per frame.
            yield return new WaitForEndOfFrame();
        }
        // After the last card is built, the layout is forced and one visibility pass is run.
        // Scrolling is turned on after half a second.
        if (this) {
            CharacterGrid.SetLayoutVertical();
            OnScrollValueChange();
            Countdown.Set(
                gameObject,
                0.5f,
                () => {
                    if (Scroll) Scroll.enabled = true;
                }
            );
        }
    }
}
