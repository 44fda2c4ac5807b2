// Stand-in for the Android in-app billing plugin (billing is not rebuilt): connected, nothing owned until a test calls SetOwnedForTest.
using System.Collections.Generic;

public class AndroidInAppPurchaseManager
{
    private static readonly AndroidInAppPurchaseManager client = new AndroidInAppPurchaseManager();

    private readonly AndroidInventory inventory = new AndroidInventory();

    public static AndroidInAppPurchaseManager Client
    {
        get { return client; }
    }

    public bool IsConnected
    {
        get { return true; }
    }

    public AndroidInventory Inventory
    {
        get { return inventory; }
    }

    /// <summary>
    /// Only a test calls this; the game itself never becomes paid through the stand-in.
    /// </summary>
    public static void SetOwnedForTest(string sku)
    {
        lock (client.inventory.purchases)
        {
            client.inventory.purchases.Add(sku);
        }
    }
}

public class AndroidInventory
{
    internal readonly HashSet<string> purchases = new HashSet<string>();

    public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();

    public bool IsProductPurchased(string sku)
    {
        lock (purchases)
        {
            return purchases.Contains(sku);
        }
    }
}

public class GoogleProductTemplate
{
    public string SKU { get; set; }
}
