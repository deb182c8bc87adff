using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener: registers the store products, starts purchases and grants rewards when the
/// store reports them.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance is the one referenced.
    /// </summary>
    public static Purchaser instance;

    // Unity IAP objects 
    private static IStoreController m_StoreController;
    /// <summary>
    /// The store references are static, so they outlive this component, and Start skips
    /// initialising again once they are set.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// These IDs must match the store listings exactly. ProcessPurchase compares them ordinally, so
    /// case matters.
    /// </summary>
    public static string productGems499 = "com.rennolix.dk.gems499";
    public static string productInAP999 = "com.rennolix.dk.gems999";
    public static string productInAP1999 = "com.rennolix.dk.gems1999";
    public static string productInAP1999_2 = "com.rennolix.dk.gems1999_2";
    public static string productInAP4999 = "com.rennolix.dk.gems4999";
    public static string productInAP9999 = "com.rennolix.dk.gems9999";
    public static string productDoubleGold = "com.rennolix.dk.doublegold";
    public static string easterbasket2018 = "com.rennolix.dk.easterbasket2018";

    private void Awake()
    {
        instance = this;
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
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            //... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(productGems499, ProductType.Consumable);
        // Gem packs are consumables and can be bought repeatedly. Double gold and the basket are
        // non-consumables, owned once per account.
        builder.AddProduct(productInAP999, ProductType.Consumable);
        builder.AddProduct(productInAP1999, ProductType.Consumable);
        builder.AddProduct(productInAP1999_2, ProductType.Consumable);
        builder.AddProduct(productInAP4999, ProductType.Consumable);
        builder.AddProduct(productInAP9999, ProductType.Consumable);
        builder.AddProduct(productInAP9999, ProductType.Consumable);
        builder.AddProduct(productDoubleGold, ProductType.NonConsumable);
        builder.AddProduct(easterbasket2018, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references arrive together in OnInitialized. Until then every buy call only logs and
    /// returns.
    /// </summary>
    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    //in game gems
    public void BuyGems499()
    {
        BuyProductID(Purchaser.productGems499);
    }
    public void BuyGems999()
    {
        BuyProductID(Purchaser.productInAP999);
    }
    public void BuyGems1999()
    {
        BuyProductID(Purchaser.productInAP1999);
    }
    public void BuyGems1999_2()
    {
        BuyProductID(Purchaser.productInAP1999_2);
    }
    public void BuyGems4999()
    {
        BuyProductID(Purchaser.productInAP4999);
    }
    public void BuyGems9999()
    {
        BuyProductID(Purchaser.productInAP9999);
    }
    public void BuyDoubleGold()
    {
        BuyProductID(Purchaser.productDoubleGold);
    }
    public void BuyEasterBasket2018()
    {
        BuyProductID(Purchaser.easterbasket2018);
    }

    /// <summary>
    /// The caller gets no result from this call. The outcome arrives later through ProcessPurchase
    /// or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Called by Unity IAP once the store has answered. Purchases are possible only from here on.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        //OK
        Debug.Log("OnInitialized: PASS");

        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// The references stay null after a failure, so every later buy call logs "Not initialized".
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Runs for new purchases and for ones the store redelivers. Returning Complete tells the store
    /// the reward was granted and must not be delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, Purchaser.productGems499, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // The gem amount comes from Globals, not from the product; the ID only selects which
            // constant is used.
            int value = Globals.gemsInap499;
            RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, value);
            ShopManager.instance.PlayPurchaseGemsEffect();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.productInAP999, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            int value = Globals.gemsInap999;
            RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, value);
            ShopManager.instance.PlayPurchaseGemsEffect();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.productInAP1999, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            int value = Globals.gemsInap1999;
            RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, value);
            ShopManager.instance.PlayPurchaseGemsEffect();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.productInAP1999_2, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            int value = Globals.gemsInap1999_2;
            RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, value);
            ShopManager.instance.PlayPurchaseGemsEffect();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.productInAP4999, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            int value = Globals.gemsInap4999;
            RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, value);
            ShopManager.instance.PlayPurchaseGemsEffect();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.productInAP9999, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            int value = Globals.gemsInap9999;
            RewardsManager.instance.RewardGems(ObjectLinks.instance.gemTreasure, value);
            ShopManager.instance.PlayPurchaseGemsEffect();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.productDoubleGold, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The flag is set in memory and saved at once, so it survives a restart.
            Globals.playerStats.doubleGold = true;
            LoadSave.SaveDoubleGold(true);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.easterbasket2018, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            LimitedShopOffer.instance.Purchase();
        }

        // Every path reaches this point: an unknown ID matches no branch and grants nothing, but
        // is still reported Complete.
        ShopManager.instance.Refresh(false);
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific ID, which can differ from the general ID used by BuyProductID.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
