/*
 * Coin shop window that shows the account's coin balance and wires the ADCoin button, a close
 * button and one buy button per shop entry. Each buy looks up its shop row and product in the game
 * data and shows a wait overlay while the store purchase runs. On success it adds the entry's
 * coins to the account, updates it, and plays a coin effect followed by a counting animation on
 * the balance text. Closing destroys this window and opens the main window.
 */
using BT.Network.Protocols;
using UnityEngine;
using UnityEngine.UI;

public class ShopWnd : GeneralWnd<ShopWnd>
{
    public GameObject CloseBtn;
    public Text CoinText;
    public Text ADCoin;
    public GameObject ADCoinBtn;
    /// <summary>
    /// Shop ids pair by index with BuyBtnCol, so BuyBtnCol needs at least as many entries as
    /// ShopIDs.
    /// </summary>
    public uint[] ShopIDs = new uint[] { 1, 2, 3, 4, 5 };
    public GameObject[] BuyBtnCol = new GameObject[0];

    private void UpdateCoin()
    {
        CoinText.text = GData.g_PlayerData.GetAccount().Money.ToString();
    }

    protected override void Ini()
    {
        base.Ini();

        UpdateCoin();

        // The callback adds the parameter manager's ADCoin amount to the account. OldNum and
        // NewNum let the text count from the old to the new balance over 0.5 seconds, and then the
        // final refresh runs.
        BTUITools.UpdateADCoin(gameObject, ADCoinBtn, ADCoin, () =>
        {
            DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
            int OldNum = account.Money;
            account.Money += GeneralWnd<ParameterManager>.g_Self.ADCoin;
            int NewNum = account.Money;
            GData.g_PlayerData.UpdateData(account);
            GetCoinEffect ge = GetCoinEffect.Create("Coin/CoinEffect", transform);
            ge.transform.localPosition = new Vector3(0f, 0f, -500f);
            ge.StartShow(CoinText.transform, () =>
            {
                BTUITools.UpdateTextEffect(CoinText, OldNum, NewNum, string.Empty, () =>
                {
                    UpdateCoin();
                }, 0.5f);
            });
        });

        UIEventListener.Get(CloseBtn).onClick = () =>
        {
            GeneralWnd<AudioManager>.g_Self.PlaySound("CloseBack");
            MainScreen.ChangeWnd(() =>
            {
                GeneralWnd<ShopWnd>.DestroyWnd();
                GeneralWnd<MainWnd>.Create(GeneralWnd<MainScreen>.g_Self.transform, "ResGUI/MainWnd/MainWnd");
                GeneralWnd<MainWnd>.g_Self.ObjShow(true);
            });
        };


        CreateBuyCoinRow();
    }

    private void CreateBuyCoinRow()
    {
        // ShopData and Product are declared inside the loop, so each button's handler captures its
        // own entry rather than the last one.
        for (int i = 0; i < ShopIDs.Length; i++)
        {
            GameDataReader._SHOP_ ShopData = GameDataReader.XmlData<uint, GameDataReader._SHOP_>.GetData(ShopIDs[i]);
            GameDataReader._PRODUCT_ Product = GameDataReader.XmlData<uint, GameDataReader._PRODUCT_>.GetData(ShopData.ProductID);

            UIEventListener.Get(BuyBtnCol[i]).onClick = () =>
            {
                GeneralWnd<AudioManager>.g_Self.PlaySound("ButtonClick");

                ResourcesLoadManager.LoadAsync("ResGUI/Unit/IAPWaitWnd", (Obj) =>
                {
                    // The wait prefab loads asynchronously; if this window was destroyed
                    // meanwhile, the handler stops before parenting anything to it.
                    if (!this) return;
                    GameObject WaitWnd = Instantiate(Obj as GameObject);
                    WaitWnd.transform.parent = transform;
                    WaitWnd.transform.localEulerAngles = Vector3.zero;
                    WaitWnd.transform.localPosition = new Vector3(0f, 0f, 500f);

                    Store.Instance.Buy(Product.ProductID, (bool IsSuccess, UnityEngine.Purchasing.Product product) =>
                    {
                        // The wait overlay is removed whichever way the purchase ends.
                        if (WaitWnd != null) Destroy(WaitWnd);
                        if(IsSuccess)
                        {
                            BTUITools.AnyPurchaseRemoveAd();
                            DB_ACCOUNT_DATA account = GData.g_PlayerData.GetAccount();
                            int OldNum = account.Money;
                            // The account is updated before the effect starts. The effect and text
                            // animation only show the change from OldNum to NewNum over 0.4
                            // seconds.
                            account.Money += ShopData.SellValue;
                            int NewNum = account.Money;
                            GData.g_PlayerData.UpdateData(account);
                            GetCoinEffect ge = GetCoinEffect.Create("Coin/CoinEffect", transform);
                            ge.transform.localPosition = new Vector3(0f, 0f, -500f);
                            ge.StartShow(CoinText.transform, () =>
                            {
                                BTUITools.UpdateTextEffect(CoinText, OldNum, NewNum, string.Empty, () =>
                                {
                                    UpdateCoin();
                                },0.4f);
                            });
                        }
                        else
                        {
                            // A failed purchase shows a tip window with string entry 10201.
                            TipWnd.CreateTipWnd(transform, new Vector3(0f, 0f, -1400f), () => { }, new string[] { GameDataReader._STRINGDATA_.GetString(10201) });
                        }
                    });
                });
            };
        }
    }

}
