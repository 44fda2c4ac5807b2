/*
 * Shows a player's profile, either from a server message or from the local profile, and keeps that
 * player's username in un. The swear-filter, ignore and complaint handlers all act on un, so one
 * of the two open methods must run first. For the local player it also offers super-nick editing
 * over HTTP, a list of bought packets, and a list of private rooms fetched through HTTPController.
 * While enabled it holds a count on BoardManager.IsBlockingStoneDrag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class ProfilePopup : Popup {

	[SerializeField] public Text isimText;
	[SerializeField] public Text puanText;
	[SerializeField] public Text kazandiText;
	[SerializeField] public Text kaybettiText;
	[SerializeField] public Text kactiText;
	[SerializeField] public Image avatarImage;

	[SerializeField] public Toggle tglEngellemeYok;
	[SerializeField] public Toggle tglKelimeEngelle;
	[SerializeField] public Toggle tglCumleEngelle;

	[SerializeField] public Button btnOdalarim;
	[SerializeField] public Button btnPaketlerim;
	[SerializeField] public Button btnPaketlerdenGeri;

	[SerializeField] public Text EngelleButtonText;

	[SerializeField] public GameObject pnlMyProfile;
	[SerializeField] public GameObject pnlOtherUsersProfile;

	[SerializeField] public GameObject packetListItem;
	[SerializeField] public GameObject packetScroolListContent;

	[SerializeField] public GameObject PrivateRoomListContent;
	[SerializeField] public GameObject PrivateListItem;
	[SerializeField] public GameObject PrivateRoomListContainer;
	[SerializeField] public Button BtnEngelle;
	[SerializeField] public Button BtnSikayet;

	[SerializeField] public Button btnSuperNick;
	/// <summary>
	/// Filled lazily by GoBtnSuperNick on its first call.
	/// </summary>
	GameObject goBtnSuperNick;

	[SerializeField] public InputField inputSuperNick;
	GameObject goInputSuperNick;


	[SerializeField] public GameObject goPaketlerimContainer;
	[SerializeField] public GameObject goKufurFiltresi;

	private Transform trThis;
	
	private GameObject goSikayet;

	/// <summary>
	/// The shown player's username. It stays empty until a profile has been opened.
	/// </summary>
	private string un = string.Empty;
	/// <summary>
	/// Makes ClickSuperNickEdit alternate between opening the input and submitting it.
	/// profilContainerInit and a successful edit result reset it.
	/// </summary>
	private bool isMaviNickEditMode;
	/// <summary>
	/// Set after the packet rows are first built and never cleared in this class, so later calls to
	/// ClickPackets reuse those rows.
	/// </summary>
	private bool packetListIsCreate;

	void GoBtnSuperNick(bool status){
		if (goBtnSuperNick == null) {
			goBtnSuperNick = btnSuperNick.gameObject;
		}
		
		goBtnSuperNick.SetActive(status);
	}

	void GoInputSuperNick(bool status){
		if (goInputSuperNick == null) {
			goInputSuperNick = inputSuperNick.gameObject;
		}
		
		goInputSuperNick.SetActive(status);
	}

	public Transform GetTransform() {
		if (trThis == null) {
			trThis = transform;
		}

		return trThis;
	}

	/// <summary>
	/// This is a counter, so every enable must be matched by a disable to bring it back to its
	/// earlier value.
	/// </summary>
	void OnEnable() {
		BoardManager.IsBlockingStoneDrag++;
	}

	void OnDisable() {
		BoardManager.IsBlockingStoneDrag--;
	}

	public override void Update() {
		base.Update();
	}
	/// <summary>
	/// messageData holds [0] the username to look up in Constants.profiles, [1] the score, [2] won,
	/// [3] lost and [4] abandoned. If the lookup fails, the popup is already open but keeps its
	/// earlier texts and un.
	/// </summary>
	public void OnProfileReceived(string[] messageData) {
		Open();

		Profile profile = null;
		if (!Constants.profiles.TryGet(messageData[0], out profile)) return;
		isimText.text = profile.GetNick();

		puanText.text = messageData[1];
		kazandiText.text = messageData[2];
		kaybettiText.text = messageData[3];
		kactiText.text = messageData[4];
		profile.SetAvatar(avatarImage);
		
		un = profile.un;
		
		tglInit(un);
		btnEngelInit();
		profilContainerInit();
	}

	public void OpenOwnProfile(Profile profile) {
		Open();
		isimText.text = profile.GetNick();
		// Concatenating with an empty string turns the numeric score into text.
		puanText.text = string.Empty + profile.score;
		kazandiText.text = profile.won;
		kaybettiText.text = profile.lost;
		kactiText.text = profile.abandoned;
		profile.SetAvatar(avatarImage);
		
		un = profile.un;

		tglInit(un);
		btnEngelInit();
		profilContainerInit();
	}

	public void OnClickSikayet(Transform parent) {
		// Below 10 complaints, this opens a UISikayet form under parent for the shown user.
		// Otherwise only a limit message is shown.
		if (Constants.complaintCount < 10) {
			GameObject prfbSikayet = (GameObject) Resources.Load ("Prefabs/UISikayet", typeof(GameObject));

			goSikayet = GameObject.Instantiate (prfbSikayet);
			goSikayet.transform.SetParent (parent, false);
			goSikayet.GetComponent<UISikayet>().complainUser = un;
		}
		else
			GUIManager.Instance.ShowMessage("Şikayet limitini doldurunuz.", "Uyarı", delegate { }, "Tamam", null, "iptal" );
	}

	/// <summary>
	/// Reads the filter level from the local profile or from the looked-up profile. A user who
	/// cannot be found falls back to 0. Values outside 0–2 leave every toggle as it was.
	/// </summary>
	public void tglInit(string usernick) {
		int swearFilterType = 0;

		if (usernick == Constants.profile.un) {
			swearFilterType = Constants.profile.getSwearFilterType();
		} else if(Constants.GetProfileByUsername(usernick) != null){
			swearFilterType = Constants.GetProfileByUsername(usernick).getSwearFilterType();
		}

		switch (swearFilterType) {
		case 0:
			tglEngellemeYok.isOn = true;
			break;
		case 1:
			tglKelimeEngelle.isOn = true;
			break;
		case 2:
			tglCumleEngelle.isOn = true;
			break;
		}
	}

	/// <summary>
	/// filterVal comes from the UI counting from 1, while the stored level counts from 0. So 1
	/// stores 0 (no blocking), matching case 0 in tglInit, and 3 stores 2 (sentence blocking).
	/// </summary>
	public void radioButtonClicked(int filterVal) {
		if(un == Constants.profile.un){
			Constants.profile.setSwearFilterType(filterVal-1);
		} else if(Constants.GetProfileByUsername(un) != null){
			Constants.GetProfileByUsername(un).setSwearFilterType(filterVal-1);
		}
	}

	/// <summary>
	/// The local ignore list is always updated and the button label flipped. The server is told
	/// ("1" to add, "0" to remove) only when the local profile is paid.
	/// </summary>
	public void ignorePlayerClicked() {
		if (!Constants.profile.isIgnoredPlayer(un)) {
			if(Constants.profile.isPaid){
				SocketController.getInstance().SendIgnorePlayer(un, "1");
			}
			Constants.profile.addToIgnoreList(un);
			EngelleButtonText.text = "Engeli Kaldır";
		}
		else
		{
			if(Constants.profile.isPaid) {
				SocketController.getInstance().SendIgnorePlayer(un, "0");
			}
			Constants.profile.removeFromIgnoreList(un);
			EngelleButtonText.text = "Engelle";
		}
	}

	void btnEngelInit() {
		if (!Constants.profile.isIgnoredPlayer(un)) {
			EngelleButtonText.text = "Engelle";
		}
		else {
			EngelleButtonText.text = "Engeli Kaldır";
		}

		// The room type defaults to "vip" when there is no last room or its id is not in the room
		// list.
		string roomType = "vip";

		if(Constants.lastConnectedRoom != null){
			// Takes the room type of the first room whose id matches the last connected room.
			if(Constants.initialData.rooms.Where(r => r.roomid == Constants.lastConnectedRoom.roomId).ToList().Count >0){
				roomType =  Constants.initialData.rooms.Where(r => r.roomid == Constants.lastConnectedRoom.roomId).ToList()[0].roomtype;
			}
		}


		// In VIP rooms, and for usernames containing "mywebguest", the complaint button is hidden
		// and the ignore button is centred at x=4. Otherwise both buttons sit side by side at
		// -127.2 and 126.8.
		if (roomType == "vip") {
			BtnSikayet.gameObject.SetActive (false);
			BtnEngelle.transform.localPosition = new Vector3(4, BtnEngelle.transform.localPosition.y, BtnEngelle.transform.localPosition.z);
		}
		else {
			if (!un.Contains ("mywebguest")) {
				BtnSikayet.gameObject.SetActive (true);
				BtnSikayet.transform.localPosition = new Vector3(-127.2f, BtnSikayet.transform.localPosition.y, BtnSikayet.transform.localPosition.z);
				BtnEngelle.transform.localPosition = new Vector3(126.8f, BtnEngelle.transform.localPosition.y, BtnEngelle.transform.localPosition.z);
			}
			else {
				BtnSikayet.gameObject.SetActive (false);
				BtnEngelle.transform.localPosition = new Vector3(4, BtnEngelle.transform.localPosition.y, BtnEngelle.transform.localPosition.z);
			}
		}

	}

	/// <summary>
	/// Each open goes back to the filter view, with the packet, private-room and back controls
	/// hidden. Only the own profile gets the own-profile panel, and its super-nick button appears
	/// only when the player is both paid and super.
	/// </summary>
	void profilContainerInit(){
		goKufurFiltresi.SetActive (true);
		goPaketlerimContainer.SetActive (false);
		btnPaketlerdenGeri.gameObject.SetActive (false);

		PrivateRoomListContainer.SetActive (false);

		if (un == Constants.profile.un) {
			pnlMyProfile.SetActive (true);
			pnlOtherUsersProfile.SetActive (false);

			//mavi nick
			isMaviNickEditMode = false;
			GoInputSuperNick(false);

			if (Constants.profile.isPaid && Constants.profile.isSuper) {
				GoBtnSuperNick(true);
			} else {
				GoBtnSuperNick(false);
			}

			btnOdalarim.gameObject.SetActive (true);
			btnPaketlerim.gameObject.SetActive (true);
		} else {
			pnlMyProfile.SetActive (false);
			pnlOtherUsersProfile.SetActive (true);
		}
	}

	/// <summary>
	/// Accepts one or more ASCII letters, digits, underscores or dots. "ali_1" passes, while
	/// Turkish letters such as "ç" fail.
	/// </summary>
	private static bool isValid(string str) {
		return System.Text.RegularExpressions.Regex.IsMatch(str, "^[a-zA-Z0-9_.]+$");
	}

	//MAVI NICK
	public void ClickSuperNickEdit(){
		// The first click shows the input prefilled with the current nick and blanks the name
		// label. The second click submits: an empty text is sent as an empty new_supernick, and
		// any other text must be 4–32 characters and pass isValid before it is sent. A rejected
		// text keeps edit mode open.
		inputSuperNick.placeholder.GetComponent<Text>().text = un;
		if (!isMaviNickEditMode) {
			GoInputSuperNick(true);
			inputSuperNick.text = Constants.profile.GetNick();

			isimText.text = string.Empty;

			isMaviNickEditMode = true;
		} else {
			string newNick = inputSuperNick.text;

			if(newNick == string.Empty){
				string path = string.Format("http://game.example/mobileClient/profileAPI.php?command=updateSuperNick&new_supernick={0}&loginState={1}", string.Empty, Constants.loginData);
                HTTPController.instance.StartCoroutine(HTTPController.instance.MakeHTTPGET(path, OnSuperNickEditResult, true));
			}else{
				if (newNick.Length < 4 || newNick.Length > 32) {
					GUIManager.Instance.ShowMessage("Rumuz en az 4 en fazla 32 karakter olmalıdır.", "Uyarı", delegate { }, "Tamam", null, "iptal");
					return;
				}

				if (!isValid(newNick)) {
					GUIManager.Instance.ShowMessage("Rumuzunuz alfabe karakterleri dışındaki karakterleri ve Türkçe karakterleri içeremez.", "Uyarı", delegate { }, "Tamam", null, "iptal");
					return;
				}

				string path = string.Format("http://game.example/mobileClient/profileAPI.php?command=updateSuperNick&new_supernick={0}&loginState={1}", newNick, Constants.loginData);
                HTTPController.instance.StartCoroutine(HTTPController.instance.MakeHTTPGET(path, OnSuperNickEditResult, true));
			}
		}
	}

	/// <summary>
	/// A status of "-1" shows the server message and keeps edit mode open. A status of "1" applies
	/// use_supernick: "1" stores the typed text as the super nick and shows it, "0" shows the plain
	/// username. Any other status changes nothing.
	/// </summary>
	private void OnSuperNickEditResult(string data) {
		JSONNode jsnData = JSON.Parse(data);
		string status = (string)jsnData["status"];
		
		string message = (string)jsnData["message"];
		if(status == "-1"){
			GUIManager.Instance.ShowMessage(message, "HATA", delegate { }, "Tamam", null, "iptal");
			return;
		}
		
		if(status == "1"){
			string useSuperNick = (string)jsnData["use_supernick"];
			if(useSuperNick == "1"){
				Constants.profile.useSuperNick = true;
                Constants.profile.supernick = inputSuperNick.text;
				isimText.text = Constants.profile.supernick;
			}
			
			if(useSuperNick == "0"){
				Constants.profile.useSuperNick = false;
				Constants.profile.supernick = Constants.profile.supernick;
				isimText.text = un;
			}

			GoInputSuperNick(false);
			isMaviNickEditMode = false;
		}
	}


	/// <summary>
	/// On first use, builds one row per owned packet with its expiry. Rows are placed 40 units
	/// apart starting at y=60, so they land at 60, 20 and -20, and the content height becomes count
	/// × 40. With no packets a message is shown, the view stays put and the flag stays false, so
	/// the next click tries again.
	/// </summary>
	public void ClickPackets(){
		float tableItemHeight = 40f;

		if (!packetListIsCreate) {
			Dictionary<string, string> myPacketList = new Dictionary<string, string> ();

			if(Constants.profile.isSuper)
				myPacketList.Add ("Süper Paket", Constants.profile.super_exp);

			if(Constants.profile.isSocial)
				myPacketList.Add ("Sosyal Paket", Constants.profile.paid_exp);

			if(Constants.profile.isCharismatic)
				myPacketList.Add ("Karizmatik Paket", Constants.profile.charismatic_expire);

			if (myPacketList.Count > 0) {
				// Rows already under the content are removed first.
				if (packetScroolListContent.transform.childCount > 0) {
					List<GameObject> children = new List<GameObject>();
					foreach (Transform child in packetScroolListContent.transform)
					{
						children.Add(child.gameObject);
					}

					children.ForEach(child => Destroy(child));
				}
				
				int i = 0;

				foreach (var item in myPacketList) {
					GameObject go = Instantiate (packetListItem);
					go.transform.SetParent (packetScroolListContent.transform);
					go.gameObject.SetActive (true);
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = new Vector3 (0, ((i * tableItemHeight) * -1) + 60);
					go.GetComponent<PacketListItem> ().AddListeItemData (item.Key, item.Value);

					i += 1;
				}

				RectTransform rt = packetScroolListContent.GetComponent<RectTransform>();
				rt.sizeDelta = new Vector2(rt.rect.width, myPacketList.Count * tableItemHeight);

				packetListIsCreate = true;
			}
			else
			{
				GUIManager.Instance.ShowMessageWithLimit("Satın alınmış bir paketiniz bulunmamaktadır.", "Uyarı", delegate { }, "Tamam", 2);
				return;
			}
		}


		// Swaps the filter view for the packet list and shows only the back button.
		goPaketlerimContainer.SetActive (true);
		goKufurFiltresi.SetActive (false);

		btnOdalarim.gameObject.SetActive (false);
		btnPaketlerim.gameObject.SetActive (false);
		btnPaketlerdenGeri.gameObject.SetActive (true);

	}

	/// <summary>
	/// Reverses ClickPackets' view switch without touching the built rows.
	/// </summary>
	public void ClosePacketList(){
		goPaketlerimContainer.SetActive (false);
		goKufurFiltresi.SetActive (true);

		btnOdalarim.gameObject.SetActive (true);
		btnPaketlerim.gameObject.SetActive (true);
		btnPaketlerdenGeri.gameObject.SetActive (false);
	}

	/// <summary>
	/// Always asks for the local player's rooms, whichever profile is shown.
	/// </summary>
	public void GetPrivateRoom(){
		HTTPController.instance.PrivateRooms (Constants.profile.un, OnPrivateRoom, true);
	}

	/// <summary>
	/// The private list is rebuilt from scratch on every response. Rooms missing from
	/// initialData.rooms are added there and marked not public. The private list holds the newly
	/// parsed objects even when a matching room already exists.
	/// </summary>
	private void OnPrivateRoom(string data){
		JSONNode jsnData = JSON.Parse(data);

		Constants.initialData.privateRoomList = new List<Room> ();

		if (jsnData ["rooms"] != null) {
			JSONArray privateRoomArray = jsnData ["rooms"].AsArray;
		
			if (privateRoomArray != null) {
				if (privateRoomArray.Count > 0) {
					for (int i = 0; i < privateRoomArray.Count; i++) {
						Room pRoom = new Room (privateRoomArray [i]);
						Room room = Constants.initialData.rooms.Find (x => x.roomid == pRoom.roomid);
						if (room == null) {
							pRoom.isPublic = false;
							Constants.initialData.rooms.Add (pRoom);
						}

						Constants.initialData.privateRoomList.Add (pRoom);
					}
				}
			}
		}

		if (Constants.initialData.privateRoomList.Count > 0) {

			// Rows from an earlier response are removed before the new ones are drawn.
			if (PrivateRoomListContent.transform.childCount > 0) {
				List<GameObject> children = new List<GameObject>();
				foreach (Transform child in PrivateRoomListContent.transform)
				{
					children.Add(child.gameObject);
				}

				children.ForEach(child => Destroy(child));
			}

			float rowHeight = 40f;

			for (int i = 0; i < Constants.initialData.privateRoomList.Count; i++) {
				GameObject goPRoom = Instantiate (PrivateListItem);
				goPRoom.transform.SetParent (PrivateRoomListContent.transform);
				goPRoom.gameObject.SetActive (true);
				goPRoom.transform.localScale = Vector3.one;
				// Same layout as the packet rows: 40 units apart from y=60.
				goPRoom.transform.localPosition = new Vector3 (0, ((i * rowHeight) * -1) + 60);

				Color bgColor = Color.black;

				// Even rows get half-transparent black and odd rows opaque black, giving
				// alternating stripes.
				if (i % 2 == 0)
					bgColor.a = .5f;


				goPRoom.GetComponent<PrivateRoomList> ().roomListItemText (Constants.initialData.privateRoomList [i].roomname, Constants.initialData.privateRoomList [i].playercount, "", bgColor);
				goPRoom.GetComponent<PrivateRoomList> ().roomListItemValue (Constants.initialData.privateRoomList [i].server, Constants.initialData.privateRoomList [i].port, Constants.initialData.privateRoomList [i].roomid);
			}
			
			RectTransform rt = PrivateRoomListContent.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(rt.rect.width, Constants.initialData.privateRoomList.Count * rowHeight);
			
			// Hides the profile buttons and filter view while the room list is shown.
			// ClosePrivateRoomList brings them back.
			PrivateRoomListContainer.SetActive (true);
			btnOdalarim.gameObject.SetActive (false);
			btnPaketlerim.gameObject.SetActive (false);

			goKufurFiltresi.SetActive(false);
		}
		else
		{
			// Reached on an empty or missing "rooms" array. The private list has already been
			// cleared above.
			GUIManager.Instance.ShowMessageWithLimit("Erişiminiz olan özel bir oda bulunmamaktadır.", "Uyarı", delegate { }, "Tamam", 2);
			return;
		}
	}

	public void ClosePrivateRoomList(){
		PrivateRoomListContainer.SetActive (false);
		btnOdalarim.gameObject.SetActive (true);
		btnPaketlerim.gameObject.SetActive (true);

		goKufurFiltresi.SetActive(true);
	}
}
