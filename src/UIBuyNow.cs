/*
 * Drives a store panel with two mutually exclusive tabs, point and packet, tracked by the static
 * isPuanActive flag. The toggle listeners update the flag and call ToggleUpdated. ToggleUpdated
 * shows the matching container and locks the active tab. When the purchase client is connected, it
 * also fills each UIPurchaseItem from the purchase template with the same SKU. OnEnable and
 * OnDisable adjust shared counters and restore the tab states.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class UIBuyNow : MonoBehaviour {
	
	public Toggle tglPoint;
	public Toggle tglPacket;
	
	public GameObject goPointContainer;
	public GameObject goPacketContainer;

	public Text textMainTitle;

	public List<UIPurchaseItem> uiPurchaseList;
	
	/// <summary>
	/// Static, so the chosen tab persists between openings; FirstLoad reapplies it on each enable.
	/// </summary>
	private static bool isPuanActive = false;
	
	void Awake() {
		textMainTitle.text = "";
	}
	
	// Use this for initialization
	void Start () {
		initToggles ();
		ToggleUpdated ();
	}

	void initToggles() {
		tglPoint.onValueChanged.AddListener((bool on) =>
		                                    {
			// Returns when the event already matches the flag; only switching this toggle on
			// changes the flag.
			if(on == isPuanActive)
				return;
			if (on){
				isPuanActive = true;
			}
			
			ToggleUpdated ();
		});
		
		tglPacket.onValueChanged.AddListener((bool on) =>
		                                     {
			if(on == !isPuanActive)
				return;
			if (on){
				isPuanActive = false;
			}
			ToggleUpdated ();
		});
	}

	void FirstLoad() {
		if (isPuanActive) {
			tglPoint.isOn = true;
			tglPacket.isOn = false; 
		} 
		else {
			tglPoint.isOn = false;
			tglPacket.isOn = true;
		}
	}

	void ToggleUpdated() {
		textMainTitle.text = PurchaseItemTemplate.mainTitle;
		
		if (isPuanActive)
		{
			// The active tab cannot be clicked off; switching happens only by turning the other
			// tab on.
			tglPoint.interactable = false;
			tglPacket.interactable = true;
			goPacketContainer.SetActive( false );
			goPointContainer.SetActive( true );
		}
		else
		{
			tglPacket.interactable = false;
			tglPoint.interactable = true;
			goPacketContainer.SetActive( true );
			goPointContainer.SetActive( false );
		}

		Debug.Log ("UpdateToggleView before purchase settings");
		if (AndroidInAppPurchaseManager.Client.IsConnected) {
			for (int i = 0; i < uiPurchaseList.Count; i++) {
				GoogleProductTemplate googleProduct = AndroidInAppPurchaseManager.Client.Inventory.Products.Find(x=> x.SKU == uiPurchaseList[i].sku);
				PurchaseItemTemplate purchaseTemplate = PurchaseAssistant.main.purchaseTemplates.Find (x => x.sku == uiPurchaseList [i].sku);

				// Items without a matching template keep their current view.
				if(purchaseTemplate != null) {
					uiPurchaseList [i].item = purchaseTemplate;
					uiPurchaseList [i].UpdateView ();
				}
			}
		}
		
	}
	
	void OnEnable(){
		Debug.Log ("BuyNow onenable");
		// These increments are undone by the matching decrements in OnDisable: two for
		// IsBlockingStoneDrag, one for snapping.
		BoardManager.IsBlockingStoneDrag++;
		TableListPositionControl.snapping++;
		BoardManager.IsBlockingStoneDrag++;
		
		// On first enable this runs before Start attaches the listeners, so Start's ToggleUpdated
		// call applies the view.
		FirstLoad ();
		Debug.Log ("BuyNow end onenable");
	}
	
	void OnDisable(){
		BoardManager.IsBlockingStoneDrag--;
		BoardManager.IsBlockingStoneDrag--;
		TableListPositionControl.snapping--;
	}
	
	
	public void open(){
		// Activating or deactivating the object triggers OnEnable or OnDisable.
		gameObject.SetActive (true);
	}
	
	public void close(){
		gameObject.SetActive (false);
	}
}
