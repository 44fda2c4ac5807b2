using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One product row of the buy-now panel. sku is set in the scene; UIBuyNow hands over the
/// matching template and calls UpdateView.
/// </summary>
public class UIPurchaseItem : MonoBehaviour
{
    public string sku;
    public PurchaseItemTemplate item;

    public Text txtTitle;
    public Text txtDescription;
    public Text txtState;

    public void UpdateView()
    {
        txtTitle.text = item.title;
        txtDescription.text = item.description;
        txtState.text = PurchaseAssistant.main.IsOwned(item.sku) ? "Satın alındı" : "Satın al";
    }
}
