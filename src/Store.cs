using UnityEngine;

using UnityEngine.Purchasing;
using UnityEngine.Networking;
using UnityEngine.Purchasing.Extension;
using System;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;

public class Store
{
    private static Store Singleton;
    public System.Action<bool, UnityEngine.Purchasing.Product> CallBack;
    public System.Action<bool> RestoreSuccess;

    private Store()
    {

    }

    public void Restore(System.Action<bool, UnityEngine.Purchasing.Product> ProcessPurchaseRestore, System.Action<bool> RestoreSuccess)
    {
        this.CallBack = ProcessPurchaseRestore;
        this.RestoreSuccess = RestoreSuccess;

        Restore();
    }

    protected virtual void Restore()
    {

    }

    public void Buy(string ProductID, System.Action<bool, UnityEngine.Purchasing.Product> CallBack)
    {
        this.CallBack = CallBack;
        Buy(ProductID);
    }

    protected virtual void Buy(string ProductID)
    {

    }

    public static Store Instance
    {
        get
        {
            if (Singleton == null)
            {
                Singleton = CreateInstance();
            }

            return Singleton;
        }
    }

    private static Store CreateInstance()
    {
#if UNITY_IOS
        return new IOSStore();
#endif
        if (ParameterManager.g_Self.IsGoopay)
        {
            return new GoopayStore();
        }

        return new GooglePlayStore();
    }

    protected class FakeStore : Store, IStoreListener
    {
        internal FakeStore()
        {
        }

        protected override void Buy(string ProductID)
        {
            if (CallBack != null)
            {
                CallBack(true, null);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (CallBack != null)
            {
                CallBack(false, null);
            }
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            if (CallBack != null)
            {
                CallBack(false, null);
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (CallBack != null)
            {
                CallBack(false, e.purchasedProduct);
            }

            return PurchaseProcessingResult.Complete;
        }
    }

    protected class IOSStore : Store, IStoreListener
    {
        private IStoreController controller;
        private IAppleExtensions m_AppleExtensions;

        internal IOSStore()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (GameDataReader._PRODUCT_ Xml in GameDataReader.XmlData<uint, GameDataReader._PRODUCT_>.m_Datas.Values)
            {
                if (!string.IsNullOrEmpty(Xml.ProductID))
                {
                     builder.AddProduct(Xml.ProductID, Xml.IsRestore? ProductType.NonConsumable : ProductType.Consumable);
                }
            }

            UnityPurchasing.Initialize(this, builder);
        }

        protected override void Restore()
        {
            m_AppleExtensions.RestoreTransactions((bool su) => {
                if (RestoreSuccess != null)
                {
                    RestoreSuccess(su);
                }
            });
        }

        protected override void Buy(string ProductID)
        {
            Product product = controller.products.WithID(ProductID);
            if (product == null)
            {
                if (CallBack != null)
                {
                    CallBack(false, null);
                }

                return;
            }

            controller.InitiatePurchase(product, "IOS");
        } 

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
            m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (CallBack != null)
            {
                CallBack(false, null);
            }
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            if(CallBack != null)
            {
                CallBack(false, null);
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            if (CallBack != null)
            {
                CallBack(true, e.purchasedProduct);
            }

            return PurchaseProcessingResult.Complete;
        }

        private void OnDeferred(Product item)
        {
            Console.Write("Who Call Me");
        }
    }

    protected class GooglePlayStore : Store, IStoreListener
    {
        private const string PublicKey = "GOOGLE_PLAY_PUBLIC_KEY";
        private IStoreController controller;

        internal GooglePlayStore()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(PublicKey);

            foreach (GameDataReader._PRODUCT_ Xml in GameDataReader.XmlData<uint, GameDataReader._PRODUCT_>.m_Datas.Values)
            {
                if (!string.IsNullOrEmpty(Xml.ProductID))
                {
                    builder.AddProduct(Xml.ProductID, Xml.IsRestore ? ProductType.NonConsumable : ProductType.Consumable);
                }
            }

            UnityPurchasing.Initialize(this, builder);
        }

        protected override void Buy(string ProductID)
        {
            Product product = controller.products.WithID(ProductID);
            if (product == null)
            {
                if (CallBack != null)
                {
                    CallBack(false, null);
                }

                return;
            }

            controller.InitiatePurchase(product, "Android");
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
        }

        protected override void Restore()
        {

        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (CallBack != null)
            {
                CallBack(false, null);
            }
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            if (CallBack != null)
            {
                CallBack(false, null);
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Console.Write("Restore Calling... : " + e.purchasedProduct.definition.id);
            if (CallBack != null)
            {
                CallBack(true, e.purchasedProduct);
            }

            return PurchaseProcessingResult.Complete;
        }
    }

    protected class GoopayStore : Store
    {
        GooPayCallBack IGooPayCallBack;
        internal GoopayStore()
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass Goopay = new AndroidJavaClass("com.ronhan.goopay.Goopay");
            Goopay.CallStatic("initialize", new object[3] { currentActivity, "GOOPAY_APP_ID", false });

            IGooPayCallBack = new GooPayCallBack();
            IGooPayCallBack.CallBack = (state) => {
                if (CallBack != null)
                {
                    CallBack(state == 1, null);
                }
            };
        }

        protected override void Buy(string ProductID)
        {
            try
            {
                AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass Goopay = new AndroidJavaClass("com.ronhan.goopay.Goopay");

                AndroidJavaObject GoopayInit = Goopay.CallStatic<AndroidJavaObject>("getInstance");
                GoopayInit.Call("setOnGoopayListener", IGooPayCallBack);

                GoopayInit.Call("toGoopay", new object[7] { currentActivity, BT.Utility.lUnique.ToString(), ProductID, "CNY", "en", "www.baidu.com", "Product" });
            }
            catch (Exception e)
            {
                GameMainObj.text += "\n" + e;
            }
        }

        private class GooPayCallBack : AndroidJavaProxy
        {
            public System.Action<int> CallBack;
            public GooPayCallBack() : base("com.ronhan.goopay.Goopay$OnGoopayListener")
            {
            }

            public void onResult(int state, string amount)
            {
                CallBack(state);
            }
        }
    }
}
