/// <summary>
/// One product of the shop: its billing SKU and what the buy-now panel shows for it. mainTitle is
/// the panel's title.
/// </summary>
public class PurchaseItemTemplate
{
    public static string mainTitle = "Mağaza";

    public string sku;
    public string title;
    public string description;

    public PurchaseItemTemplate(string sku, string title, string description)
    {
        this.sku = sku;
        this.title = title;
        this.description = description;
    }
}
