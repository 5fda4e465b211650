// Stand-in for the Android native plugin's billing part, which can't be had here: a store that
// connects but is never paid; products are owned only through AndroidInventory.AddPurchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeSettings
{
    public static AndroidNativeSettings Instance = new AndroidNativeSettings();

    public string base64EncodedPublicKey;
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string OriginalJson = string.Empty;
    public string Signature = string.Empty;

    public GooglePurchaseTemplate(string sku)
    {
        SKU = sku;
    }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string LocalizedPrice;
}

public class BillingResult
{
    public int response;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, GooglePurchaseTemplate purchase)
    {
        this.response = response;
        this.purchase = purchase;
    }

    public bool isSuccess
    {
        get { return response == 0; }
    }

    public bool IsSuccess
    {
        get { return response == 0; }
    }

    public GooglePurchaseTemplate Purchase
    {
        get { return purchase; }
    }
}

public class AndroidInventory
{
    internal readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

    // A copy, so consuming while walking it (as Bridge.ConsumeAllItems does) is safe.
    public List<GooglePurchaseTemplate> Purchases
    {
        get { return new List<GooglePurchaseTemplate>(purchases); }
    }

    // The store has no catalogue here.
    public GoogleProductTemplate GetProductDetails(string sku)
    {
        return null;
    }

    public bool IsProductPurchased(string sku)
    {
        return purchases.Exists(p => p.SKU == sku);
    }

    // The only way to own a product here; for tests.
    public void AddPurchase(string sku)
    {
        purchases.Add(new GooglePurchaseTemplate(sku));
    }
}

public class AndroidInAppPurchaseManager : SA.Common.Pattern.Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };
    public static event Action<BillingResult> ActionProductPurchased = delegate { };

    private readonly List<string> products = new List<string>();
    private readonly AndroidInventory inventory = new AndroidInventory();

    public static AndroidInAppPurchaseManager Client
    {
        get { return Instance; }
    }

    public AndroidInventory Inventory
    {
        get { return inventory; }
    }

    public bool IsConnected { get; private set; }

    public bool IsInventoryLoaded { get; private set; }

    public void AddProduct(string sku)
    {
        products.Add(sku);
    }

    /// <summary>
    /// Setup and product results are raised synchronously, before LoadStore returns, while the real
    /// plugin reports them later from the Android side.
    /// </summary>
    public void LoadStore()
    {
        IsConnected = true;
        ActionBillingSetupFinished(new BillingResult(0, null));
        RetrieveProducDetails();
    }

    public void RetrieveProducDetails()
    {
        IsInventoryLoaded = true;
        ActionRetrieveProducsFinished(new BillingResult(0, null));
    }

    /// <summary>
    /// Unlike the plugin, which opens Google Play's purchase flow, this always reports a failed
    /// purchase at once and adds nothing to the inventory.
    /// </summary>
    public void Purchase(string sku)
    {
        Debug.Log("Billing: " + sku + " can't be paid here (billing unavailable)");
        ActionProductPurchased(new BillingResult(3, new GooglePurchaseTemplate(sku)));
    }

    public void Consume(string sku)
    {
        GooglePurchaseTemplate purchase = inventory.purchases.Find(p => p.SKU == sku);
        if (purchase == null)
        {
            ActionProductConsumed(new BillingResult(8, new GooglePurchaseTemplate(sku)));
            return;
        }
        inventory.purchases.Remove(purchase);
        ActionProductConsumed(new BillingResult(0, purchase));
    }
}
