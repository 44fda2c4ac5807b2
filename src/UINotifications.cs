/*
 * Support form that shows the user ID and version and takes a reason from a dropdown plus a text.
 * It posts these to the server together with the user's package list. onSendSupportMail handles
 * the reply, showing the server's error or closing the form with a confirmation.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class UINotifications : MonoBehaviour {

	public GameObject goUINotifications;
	public Text txtID;
	public Text txtVersion;
	public Dropdown ddlComplaintReason;
	public InputField inputComplaintText;

	// Use this for initialization
	void Start () {
		txtID.text="ID: "+ Constants.profile.un;
		// Formatted with the current culture, so the decimal separator may differ from the one
		// sent with the form.
		txtVersion.text="version: "+ 1.421f.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Open(){
		// Each Open clears the text and resets the reason to the first option.
		inputComplaintText.text = string.Empty;
		goUINotifications.SetActive (true);
		ddlComplaintReason.value = 0;
	}
	
	public void Close(){
		gameObject.SetActive (false);
	}

	public void SendComplaintClicked(){
		// Only an empty text is rejected; text made of spaces is sent.
		if(string.IsNullOrEmpty(inputComplaintText.text)){
			GUIManager.Instance.ShowMessage("Lütfen şikayetinizi kısaca yazınız.", "HATA");
			return;
		}
		
		// Builds a comma-separated list of the packages the profile has, e.g. super and
		// charismatic give "Süper Paket, Karizmatik Paket"; with none it stays empty.
		string paketler = string.Empty;

		if(Constants.profile.isSuper){
			paketler="Süper Paket";
		}
		if(Constants.profile.isSocial){
			if(paketler.Length>0){
				paketler+=", Sosyal Paket";
			}else{
				paketler+="Sosyal Paket";
			}
		}
		if(Constants.profile.isCharismatic){
			if(paketler.Length>0){
				paketler+=", Karizmatik Paket";
			}else{
				paketler+="Karizmatik Paket";
			}
		}
		
		WWWForm www = new WWWForm ();
		// Sent with a point whatever the culture, unlike the displayed version.
		www.AddField ("version",1.421f.ToString(System.Globalization.CultureInfo.InvariantCulture));
		www.AddField ("un", Constants.profile.un);
		// The reason is sent as the dropdown's caption text, not its index.
		www.AddField ("sikayetBasligi",ddlComplaintReason.captionText.text);
		www.AddField ("sikayet",inputComplaintText.text);
		www.AddField ("paketler",paketler);
		StartCoroutine (HTTPController.instance.MakeHTTPFORM(
			"http://game.example/mobileClient/supportMail.php",
			www,onSendSupportMail));
	}

	void onSendSupportMail (string data)
	{
		Debug.Log ("onSendComplaint :" + data);
		JSONNode jsonNode = JSON.Parse (data);

		string status = jsonNode ["status"].Value;
		
		// Status 0 shows the server's error and 1 closes the form with a confirmation. Any other
		// status, or none, does nothing.
		if(status=="0"){
			string error = jsonNode ["error"].Value;
			string source = jsonNode ["source"].Value;
			GUIManager.Instance.ShowMessage(error,"HATA");
			
		}else if(status=="1"){
			Close();
			GUIManager.Instance.ShowMessage("Şikayetiniz oluşturuldu. En kısa sürede ilgilenilecektir.","GÖNDERİLDİ");
		}
		
	}
}
