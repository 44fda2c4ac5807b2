// Stand-in for the Android in-app billing plugin (billing is not rebuilt): connected, with no products and nothing owned.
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
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();

    public bool IsProductPurchased(string sku)
    {
        return false;
    }
}

public class GoogleProductTemplate
{
    public string SKU { get; set; }
}
