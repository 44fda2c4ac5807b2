/*
 * Complaint form about another user's chat. It checks that the sender is a member and that the
 * text is filled in. It then sends the complaint over the socket, counts it and destroys the form.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISikayet : MonoBehaviour {
    public GameObject goUISikayet;
    public Dropdown ddlSikayetTuru;
    public InputField inputSikayet;
	public string complainUser = string.Empty;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SendSikayet(){
		if(Constants.profile.isGuest()){
			// Guests get a prompt whose yes answer logs out to the login scene.
			GUIManager.Instance.ShowMessage("Şikayette bulunabilmek için üye girişi yapmanız gerekmektedir. Üye girişi yapmak istiyor musunuz?","Şikayet",()=>UISettings.LogOut(), "Evet", ()=>{}, "Hayır");
			return;
		}

		if(string.IsNullOrEmpty(inputSikayet.text)){
			GUIManager.Instance.ShowMessage("Lütfen şikayetinizi kısaca yazınız.", "HATA");
			return;
		}

		// Nothing is sent and no message is shown when complainUser is empty, unknown, a bot or a
		// guest.
		if (complainUser != string.Empty) {
			// The complaint is sent as the reason caption, then " - ", then the text.
			string sikayet = ddlSikayetTuru.captionText.text + " - "+inputSikayet.text;
			Profile _p = Constants.GetProfileByUsername(complainUser);
			if(_p != null){
				if(_p.isBot){
					return;
				}

				if(!_p.isGuest()){
					SocketController.getInstance().SendComplainAboutChat(_p.un,_p.GetNick(), sikayet,Constants.profile.un);
					
					GUIManager.Instance.ShowMessage("Şikayet kaydınız oluşturulmuştur.", "Uyarı", ()=>{});
					Constants.complaintCount++;

					
					// The form object is destroyed rather than hidden, both after a sent complaint
					// and on cancel.
					Destroy(gameObject);
				}
			}
		}
	}

	public void OnClickCancel(){
		if (gameObject.activeSelf) {
			Destroy (gameObject);
		}
	}
}
