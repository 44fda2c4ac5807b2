/*
 * Keeps the shop's product list and answers whether a product is owned. The main property creates
 * one shared instance on first use, which holds the template list. IsOwned asks the billing
 * client's inventory and does not look at the templates, so a SKU need not be in the list.
 */
using System.Collections.Generic;

/// <summary>
/// The shop's products, looked up by SKU for the buy-now panel; ownership is asked from the
/// billing client.
/// </summary>
public class PurchaseAssistant
{
    private static PurchaseAssistant instance;

    /// <summary>
    /// Each entry pairs a billing SKU with the title and description shown for it; the last entry
    /// has an empty description.
    /// </summary>
    public List<PurchaseItemTemplate> purchaseTemplates = new List<PurchaseItemTemplate>()
    {
        new PurchaseItemTemplate("points_1000", "1.000 Puan", "Hesabınıza 1.000 puan eklenir."),
        new PurchaseItemTemplate("points_5000", "5.000 Puan", "Hesabınıza 5.000 puan eklenir."),
        new PurchaseItemTemplate("points_10000", "10.000 Puan", "Hesabınıza 10.000 puan eklenir."),
        new PurchaseItemTemplate("packet_social", "Sosyal Paket", "Lobi sohbetine yazma ve oyuncu engelleme."),
        new PurchaseItemTemplate("packet_super", "Süper Paket", "Lobi sohbeti, oyuncu engelleme ve mavi rumuz."),
        new PurchaseItemTemplate("packet_charismatic", "Karizmatik Paket", string.Empty),
    };

    public static PurchaseAssistant main
    {
        get
        {
            if (instance == null)
            {
                instance = new PurchaseAssistant();
            }

            return instance;
        }
    }

    public bool IsOwned(string sku)
    {
        return AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(sku);
    }
}
