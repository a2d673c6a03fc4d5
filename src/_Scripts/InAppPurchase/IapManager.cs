using System;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;


public class IapManager : MonoBehaviour, IStoreListener  
{
    // Unity IAP objects 
    private static IStoreController m_StoreController; 
    private static IExtensionProvider m_StoreExtensionProvider; 

    public static IapManager Instance { get; set; }

    bool created = false;

    [HideInInspector]
    public bool isMainScene;

    private void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
        }

        Instance = this.GetComponent<IapManager>();
    }

    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        }
        

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(androidIapID_1, ProductType.Consumable, new IDs() { { androidIapID_1, GooglePlay.Name } });
        builder.AddProduct(androidIapID_2, ProductType.Consumable, new IDs() { { androidIapID_2, GooglePlay.Name } });
        builder.AddProduct(androidIapID_3, ProductType.Consumable, new IDs() { { androidIapID_3, GooglePlay.Name } });
        builder.AddProduct(androidIapID_4, ProductType.Consumable, new IDs() { { androidIapID_4, GooglePlay.Name } });

        

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
        
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration    
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.  
        UnityPurchasing.Initialize(this, builder); 
    } 

    private bool IsInitialized() { 
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreController != null)); 
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null)); 
        // Only say we are initialized if both the Purchasing references are set.  
        return m_StoreController != null && m_StoreExtensionProvider != null; 
    }

    public void Buy5Keys()  { 
        BuyProductID(androidIapID_1); 
    } 

    public void Buy11Keys() { 
        BuyProductID(androidIapID_2); 
    } 

    public void Buy25Keys() { 
        BuyProductID(androidIapID_3); 
    }

    public void BuyRemoveADS() {
        BuyProductID(androidIapID_4); 
    }

    void BuyProductID(string productId) {

        if (isMainScene)
        {
            MainSceneUIManager.Instance.LoadingPurchasePanel.gameObject.SetActive(true);
            Debug.Log("MainSceneUIManager.Instance.LoadingPurchasePanel.gameObject. \t\t\t*******\t\t\t\tCalled");
        }
        else
        {
            UIManager.Instance.LoadingPurchasePanel.gameObject.SetActive(true);
            Debug.Log("UIManager.Instance.LoadingPurchasePanel.gameObject. \t\t\t*******\t\t\t\tCalled");
        }
        // If Purchasing has been initialized ...
        if (IsInitialized()) {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase) 
            { 
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.  
                m_StoreController.InitiatePurchase(product); 
            } 
            // Otherwise ...
            else { 
                // ... report the product look-up failure situation   
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }

        if (isMainScene)
        {
            MainSceneUIManager.Instance.LoadingPurchasePanel.gameObject.SetActive(false);
            Debug.Log("MainSceneUIManager.Instance.LoadingPurchasePanel.gameObject. \t\t\t*******\t\t\t\tClosed");
        }
        else
        {
            UIManager.Instance.LoadingPurchasePanel.gameObject.SetActive(false);
            Debug.Log("UIManager.Instance.LoadingPurchasePanel.gameObject. \t\t\t*******\t\t\t\tClosed");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()  {
        MainSceneUIManager.Instance.LoadingPurchasePanel.gameObject.SetActive(true);
        Debug.Log("RestorePurchases. \t\t\t*******\t\t\t\tCalled");
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            MainSceneUIManager.Instance.LoadingPurchasePanel.gameObject.SetActive(false);
            Debug.Log("RestorePurchases. \t\t\t*******\t\t\t\tClosed");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer) {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
                // are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");


                if (result)
                {
                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                }
                else
                {
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");
                }

            });
        }
        // Otherwise ...
        else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }

        MainSceneUIManager.Instance.LoadingPurchasePanel.gameObject.SetActive(false);
        Debug.Log("RestorePurchases. \t\t\t*******\t\t\t\tClosed");
    }

    //  
    // --- IStoreListener 
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
    { 
        // Overall Purchasing system, configured with products for this application. 
        m_StoreController = controller; 
        // Store specific subsystem, for accessing device-specific store features. 
        m_StoreExtensionProvider = extensions; 
    }  

    public void OnInitializeFailed(InitializationFailureReason error) 
    { 
    } 

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // iOS 빌드
        if (string.Equals(args.purchasedProduct.definition.id, iosIapID_1, StringComparison.Ordinal))
        {
            SuccessPurchaseKey(5);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, iosIapID_2, StringComparison.Ordinal))
        {
            SuccessPurchaseKey(11);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, iosIapID_3, StringComparison.Ordinal))
        {
            SuccessPurchaseKey(25);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, iosIapID_4, StringComparison.Ordinal))
        {
            SuccessPurchaseRemoveADS();
        }
        
        // 안드로이드 빌드
        else if (string.Equals(args.purchasedProduct.definition.id, androidIapID_1, StringComparison.Ordinal))
        {
            SuccessPurchaseKey(5);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, androidIapID_2, StringComparison.Ordinal))
        {
            SuccessPurchaseKey(11);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, androidIapID_3, StringComparison.Ordinal))
        {
            SuccessPurchaseKey(25);
        }
        else if (string.Equals(args.purchasedProduct.definition.id, androidIapID_4, StringComparison.Ordinal))
        {
            SuccessPurchaseRemoveADS();
        }
        else
        {
            Debug.Log("PURCHASE FAILED");
        }

        return PurchaseProcessingResult.Complete;
    }

    private string androidIapID_1 = "key.5"; 
    private string androidIapID_2 = "key.11"; 
    private string androidIapID_3 = "key.25";
    private string androidIapID_4 = "removeads";

    private string iosIapID_1 = "key.5";
    private string iosIapID_2 = "key.11";
    private string iosIapID_3 = "key.25";
    private string iosIapID_4 = "NOADS";

    public void SuccessPurchaseRemoveADS()
    {
        GameManager.removeADS = true;
        ObscuredPrefs.SetBool("removeADS", true);
        ADSManager.Instance.HideBanner();
        SoundManager.Instance.UI_CoinCallBack();
        
        if (isMainScene)
        {
            MainSceneUIManager.Instance.NoADSSetting();
        }
        else
        {
            UIManager.Instance.RemoveADSSetting();
        }
        
        GameManager.Instance.SaveData();
       
    }
    
    public void SuccessPurchaseKey(int KeyCount)
    {
        if (isMainScene)
        {
            MainSceneUIManager.Instance.keyText.GetComponent<Transform>().DOPunchScale(new Vector3(2.5f, 2.5f, 2.5f), 1f, 10, 1);
        }
        else
        {
            UIManager.Instance.CallBackText.GetComponent<Transform>().DOPunchScale(new Vector3(2.5f, 2.5f, 2.5f), 1f, 10, 1);
        }

        SoundManager.Instance.UI_CoinCallBack();
        GameManager.GoldKey += KeyCount;
        GameManager.Instance.SaveData();
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing   
        // this reason with the user to guide their troubleshooting actions.  
        Debug.Log("OnPurchaseFailed");
    }

    private void OnApplicationQuit()
    {
        m_StoreController = null; 
        m_StoreExtensionProvider = null; 
    }

}
