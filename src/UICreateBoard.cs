/*
 * Popup where the player picks table options and then creates a table. The sliders and toggles
 * write into static fields. initToggles loads those fields from PlayerPrefs on Open, SaveToggles
 * writes them back on Close, and GetOptions packs them into an array for other code. CrateBoard
 * starts a coroutine that first asks QuickPlay for a server when the player has no room. It then
 * connects, waits until the player is in a room, sends the create request and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SimpleJSON;

public class UICreateBoard : Popup
{
	public Toggle tglPartner;
	public Toggle tglGosterge;
	public GameObject handCountToolTip;
	public GameObject boardTypeToolTip;
	public Slider sliderHandCount;
	public Slider sliderBoardType;

	/// <summary>
	/// Hand-count slider position, 0 to 5; slideHandCount sets it and it becomes element 0 of
	/// GetOptions.
	/// </summary>
	public static int HandCountIndex;

	public static int partnerIndex;

	/// <summary>
	/// Holds a TableData.TableType value cast to int, not a slider position; it becomes element 1
	/// of GetOptions unless the first round forces private.
	/// </summary>
	public static int typeIndex = (int)TableData.TableType.PUBLIC;

	/// <summary>
	/// Inverted against its toggle: 0 when tglGosterge is on, 1 when it is off.
	/// </summary>
	public static int gostergeIndex;

	/// <summary>
	/// When true, GetOptions returns the fixed defaults instead of the player's choices; CrateBoard
	/// clears it.
	/// </summary>
	public static bool sitFakeTable;
	/// <summary>
	/// Shared by both option builders, but each call allocates a new array, so an array already
	/// returned is not changed by a later call.
	/// </summary>
	static int[] optionsIndexes;

	void Start ()
	{
	}

	public void slideHandCount(Slider slide){
		// Keeps the tooltip beside the handle: its x is the handle's x plus twice the handle width
		// plus 130, and its y is unchanged.
		handCountToolTip.transform.localPosition = new Vector3 (
			slide.handleRect.localPosition.x + slide.handleRect.sizeDelta.x*2+130,
			handCountToolTip.transform.localPosition.y);
		var tooltip = handCountToolTip.GetComponentInChildren<Text> ();

		var val = slide.value;
		Debug.Log (System.Convert.ToInt16(val).ToString());
		// Convert.ToInt16 rounds to the nearest whole number with ties to even, so 2.4 and 2.5
		// both give 2; values outside 0 to 5 leave the tooltip and HandCountIndex unchanged.
		switch (System.Convert.ToInt16(val)) {
		case 0: tooltip.text = "OYUN PUANI: 2"; HandCountIndex = 0; break;
		case 1: tooltip.text = "OYUN PUANI: 5"; HandCountIndex = 1; break;
		case 2: tooltip.text = "OYUN PUANI: 7"; HandCountIndex = 2; break;
		case 3: tooltip.text = "OYUN PUANI: 11"; HandCountIndex = 3; break;
		case 4: tooltip.text = "OYUN PUANI: 15"; HandCountIndex = 4; break;
		case 5: tooltip.text = "OYUN PUANI: 21"; HandCountIndex = 5; break;
		}
        
	}

	public void slideBoardType(Slider slide){
		boardTypeToolTip.transform.localPosition = new Vector3 (
			slide.handleRect.localPosition.x + slide.handleRect.sizeDelta.x*2+137,
			boardTypeToolTip.transform.localPosition.y);
		var tooltip = boardTypeToolTip.GetComponentInChildren<Text> ();

		// Positions 0, 1 and 2 map to public, private and protected; any other rounded value
		// changes nothing.
		switch (System.Convert.ToInt16 (slide.value)) {
		case 0: tooltip.text = "GİZLİLİK: AÇIK"; typeIndex = (int)TableData.TableType.PUBLIC; break;
		case 1: tooltip.text = "GİZLİLİK: ÖZEL"; typeIndex = (int)TableData.TableType.PRIVATE; break;
		case 2: tooltip.text = "GİZLİLİK: KORUMALI"; typeIndex = (int)TableData.TableType.PROTECTED; break;
		}
	}

	public void EndBoardSliderDrag (){
		// Snaps the released handle to a whole position: below 0.5 goes to 0, below 1.5 goes to 1,
		// and anything else, such as 1.7, goes to 2.
		if (sliderBoardType.value >= 0 && sliderBoardType.value < 0.5f) {
			sliderBoardType.value = 0;
		}else if (sliderBoardType.value >= 0.5f && sliderBoardType.value < 1.5f) {
			sliderBoardType.value = 1;
		}else {
			sliderBoardType.value = 2;
		}

		// Repeats slideBoardType's mapping after the snap, so the tooltip and typeIndex match the
		// final position.
		switch (System.Convert.ToInt16(sliderBoardType.value)) {
		case 0: boardTypeToolTip.GetComponentInChildren<Text>().text = "GİZLİLİK: AÇIK"; typeIndex = (int)TableData.TableType.PUBLIC; break;
		case 1: boardTypeToolTip.GetComponentInChildren<Text>().text = "GİZLİLİK: ÖZEL"; typeIndex = (int)TableData.TableType.PRIVATE; break;
		case 2: boardTypeToolTip.GetComponentInChildren<Text>().text = "GİZLİLİK: KORUMALI"; typeIndex = (int)TableData.TableType.PROTECTED; break;
		}
	}

	void SetBoardType (float val)
	{
	}

	void initToggles ()
	{
		// Defaults apply when nothing was saved: partner off, gosterge index 1 (toggle off), hand
		// count index 2 and a public table.
		partnerIndex = PlayerPrefs.GetInt("MK_PartnerIndex", 0);
		gostergeIndex = PlayerPrefs.GetInt("MK_GostergeIndex", 1);
		HandCountIndex = PlayerPrefs.GetInt("MK_HandCountIndex", 2);
		typeIndex = PlayerPrefs.GetInt("MK_TypeIndex", (int)TableData.TableType.PUBLIC);

		// The toggle state is set before this listener is added, so the assignment does not pass
		// through it.
		tglPartner.isOn = partnerIndex == 1;
		tglPartner.onValueChanged.AddListener(delegate(bool on) {
			if(on)
				partnerIndex = 1;
			else
				partnerIndex = 0;
		});

		tglGosterge.isOn = gostergeIndex == 0;
		tglGosterge.onValueChanged.AddListener(delegate(bool on) {
			if(on)
				gostergeIndex = 0;
			else
				gostergeIndex = 1;
		});

		sliderHandCount.value = HandCountIndex;
		// Called directly so the tooltip matches the loaded value even when that value equals the
		// slider's current one, in which case setting it raises no change event.
		slideHandCount (sliderHandCount);

		sliderBoardType.value = typeIndex - 1;
		slideBoardType (sliderBoardType);
	}

	void SaveToggles ()
	{
		// Uses the same keys initToggles reads, so the next Open starts from these choices.
		PlayerPrefs.SetInt("MK_PartnerIndex", partnerIndex);
		PlayerPrefs.SetInt("MK_GostergeIndex", gostergeIndex);
		PlayerPrefs.SetInt("MK_HandCountIndex", HandCountIndex);
		PlayerPrefs.SetInt("MK_TypeIndex", typeIndex);
	}

	public void CrateBoard ()
	{
		// Clearing the flag makes GetOptions return the player's choices for this table, not the
		// defaults.
		sitFakeTable = false;
		StartCoroutine (CreateRoomRoutine ());
	}

	IEnumerator CreateRoomRoutine ()
	{
		// QuickPlay is asked only when the player is not in a room or no room is remembered;
		// otherwise the remembered room is connected again.
		if (!GameManager.Instance.IsPlayerInRoom() || Constants.lastConnectedRoom == null) {
			
			bool found = false;
			bool answered = false;
			// Cleared so a room from an earlier connection is not used if this request fails.
			Constants.lastConnectedRoom = null;
			HTTPController.instance.QuickPlay (response => {
				// Set first: the callback also comes for a failed request (response null).
				answered = true;
				JSONNode jsonNode = JSON.Parse (response);
				JSONNode serverNode = jsonNode ["server"];
				JSONNode portNode = jsonNode ["port"];
				JSONNode roomidNode = jsonNode ["roomid"];
				
				Constants.lastConnectedRoom = new Game ();
				Constants.lastConnectedRoom.ip = (string)serverNode;
				// found is set only after every field is read, so a parse that throws here leaves
				// it false.
				Constants.lastConnectedRoom.port = int.Parse ((string)portNode);
				Constants.lastConnectedRoom.roomId = (string)roomidNode;
				
                found = true;
            });

			// Yields one frame at a time until the QuickPlay answer came; without a room in it,
			// nothing is connected and the popup stays open.
			while(!answered){
				yield return null;
			}
			if(!found)
				yield break;
		}
		StartCoroutine (BeConnected (Constants.lastConnectedRoom));
		
		// There is no timeout: if the player never enters a room, the create request is not sent
		// and the popup stays open.
		while(!GameManager.Instance.IsPlayerInRoom()){
			yield return null;
		}

		SocketController.getInstance().SendMasaKur(false);
		Close();
	}

	IEnumerator BeConnected (Game target)
	{
		// The port is passed as a string built by concatenation, so 9000 becomes "9000"; playNow
		// is passed as "1" or "0".
		GameManager.Instance.ConnectToServer (new string[] { target.ip, "" + target.port, target.roomId, target.playNow ? "1" : "0", target.roomname });

		yield return null;
	}


	void OnInitData ()
	{
		Constants.profile = Constants.initialData.profile;
	}


	public void Open ()
	{
		// Counter shared with TableListPositionControl: each Open adds one and each Close removes
		// one, so the two calls must stay paired.
		TableListPositionControl.snapping++;
		gameObject.SetActive(true);
		initToggles ();
	}

	public void Close ()
	{
		// Runs on every Close, including the one that ends CreateRoomRoutine, so the chosen
		// options persist.
		SaveToggles ();
		TableListPositionControl.snapping--;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Array layout: [0] hand count index, [1] table type, [2] gosterge index, [3] partner index.
	/// </summary>
	static public int[] GetOptions (){
		if (sitFakeTable) {
			return GetDefaultOptions ();
		} else {
			optionsIndexes = new int[4];
			optionsIndexes [0] = HandCountIndex;
			// On the first round the table is forced to private, whatever the slider shows.
			optionsIndexes [1] = Constants.isFirstRound ? (int)TableData.TableType.PRIVATE : UICreateBoard.typeIndex;
			optionsIndexes [2] = UICreateBoard.gostergeIndex;
			optionsIndexes [3] = UICreateBoard.partnerIndex;
			
			return optionsIndexes;
		}
	}
	/// <summary>
	/// Defaults: hand count index 0, a public table, gosterge index 0 and partner index 0.
	/// </summary>
	static public int[] GetDefaultOptions (){
		optionsIndexes = new int[4];
		optionsIndexes [0] = 0;
		optionsIndexes [1] = (int)TableData.TableType.PUBLIC;
		optionsIndexes [2] = 0;
		optionsIndexes [3] = 0;
		return optionsIndexes;
	}
}
