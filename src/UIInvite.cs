/*
 * Shows a list of players who can be invited to the current table. OnInviteClicked opens it when
 * fewer than four players sit at the table, and InvitePlayerPopup filters the known profiles.
 * initPlayerList then sorts those profiles, rebuilds the item objects and sizes the content.
 * Update eases every item toward its row each frame, so when UpdateList drops deactivated items
 * the rest slide up to close the gap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIInvite : MonoBehaviour 
{
	public GameObject inviteListItem;
	public GameObject inviteListItemContent;
	public GameObject goInvite;

	public float targetSpeed = 6.0f;
	/// <summary>
	/// Fixed row height: item i sits at y = -i × 90, and the content is the item count × 90 tall.
	/// </summary>
	float ListItemHeight = 90f ;
	private List<GameObject> listItems = new List<GameObject>();

	void Start ()
	{
		
	}

	void OnEnable ()
	{
		// A counter rather than a flag, so other blockers stay in effect; each enable must be
		// matched by a disable.
		BoardManager.IsBlockingStoneDrag ++;
	}

	void OnDisable ()
	{
		BoardManager.IsBlockingStoneDrag --;
	}

	void Update ()
	{
		if( listItems.Count > 0 ) {
			for (int i = 0; i < listItems.Count; i++) {
				Vector3 target = new Vector3 (0, i * ListItemHeight * -1.0f);
				// Each frame an item moves deltaTime × targetSpeed of its remaining distance, e.g.
				// 0.1 at 60 frames per second with speed 6, so it eases in rather than jumps.
				listItems [i].transform.localPosition = Vector3.Lerp (listItems [i].transform.localPosition, target, Time.deltaTime * targetSpeed);
			}
		}
	}

	public void OnInviteClicked ()
	{
		int playerCount = Constants.tableData.GetPlayerCountOnBoard();
		if (playerCount < 4) {
			goInvite.SetActive(true);
			InvitePlayerPopup(Constants.tableData.tableId, Constants.profiles.GetKeys());
		} else {
			GUIManager.Instance.ShowMessage ("Masada boş yer yok.","Uyarı",null,"Tamam",null,"iptal");
		}
	}

	/// <summary>
	/// Opens the invite popup with the players that can be invited.
	/// </summary>
	/// <param name="_tableId">Table identifier.</param>
	/// <param name="allPlayerList">All player list.</param>
	public void InvitePlayerPopup (int _tableId, List<string> allPlayerList){


		List<Profile> playerList = new List<Profile> ();
		foreach (string key in allPlayerList) {
			Profile _profile = Constants.GetProfileByUsername(key);
			// Bots are never offered; players already at a table (TableId above zero) and players
			// the local profile ignores are left out too.
			if(_profile.isBot){
				continue;
			}

			if(_profile.TableId <= 0 && !Constants.profile.isIgnoredInvite(_profile.un) ){
				playerList.Add (_profile);
			}
		}
		initPlayerList (playerList);
		


	}



	void initPlayerList (List<Profile> playerList){

		playerList = SortByPacketByRating (playerList);
		// Destroy takes effect at the end of the frame, so old items are still children while the
		// new ones are added; listItems is cleared so Update stops moving them.
		clearInviteList ();
		listItems.Clear ();
		for (int i = 0 ; i < playerList.Count; i++) {
			GameObject itm = Instantiate (inviteListItem);
			itm.GetComponent<InviteListItem> ().AddListeItemData (
				playerList [i].GetNick (),
				playerList [i].point.ToString (),
				playerList [i].avatar, 
				playerList [i].un,
				Constants.tableData.tableId.ToString ()
				);
			itm.transform.SetParent (inviteListItemContent.transform);
			itm.gameObject.SetActive (true);
			itm.transform.localScale = Vector3.one;
			// New items start at their final row, so they do not slide in.
			itm.transform.localPosition = new Vector3 (0, i * ListItemHeight * -1.0f);
			listItems.Add(itm);
		}

		var rt = inviteListItemContent.GetComponent<RectTransform> ();
		// Height follows the count, e.g. 5 players give 450, so the scroll area fits the list.
		rt.sizeDelta = new Vector2 (rt.rect.width, playerList.Count * ListItemHeight);

	}


	/// <summary>
	/// Sorts in place with the highest sort point first and, among equal points, the higher real
	/// rating first. Each pass brings the best remaining profile to position i. For example, points
	/// 3, 5, 5 with ratings 10 and 20 on the fives end as 5 (20), 5 (10), 3.
	/// </summary>
	List<Profile> SortByPacketByRating (List<Profile> playerList){
		for (int i = 0 ; i < playerList.Count; i++) {
			for (int j = i ; j < playerList.Count ; j++) {
				Profile a = playerList [i];
				Profile b = playerList [j];
				if(a.getSortPoint () < b.getSortPoint ()){
					playerList = swap (i, j , playerList);
				}else if(a.getSortPoint () == b.getSortPoint () && a.getRealRating () < b.getRealRating ()){
					playerList = swap (i, j , playerList);
				}
			}
		}
		return playerList;
	}

	List<Profile> swap (int loc1, int loc2, List<Profile> playerList){
		Profile temp = playerList [loc1];
		playerList [loc1] = playerList [loc2];
		playerList [loc2] = temp;
		return playerList;
	}

	void clearInviteList ()
	{
		if (inviteListItemContent.transform.childCount > 0) {
			List<GameObject> reference = new List<GameObject> ();
			// create the list
			foreach (Transform child in inviteListItemContent.transform) {
				reference.Add (child.gameObject);
			}
			// destroy each child with a called passed into the ForEach method
			reference.ForEach (
				delegate(GameObject child) {
				Destroy (child);
			});
		}

	}

	public void UpdateList ()
	{
		// Keeps only active items, so Update slides the rest into the freed rows and the content
		// shrinks to the new count.
		listItems = listItems.Where (itm => itm.activeSelf == true).ToList ();

		var rt = inviteListItemContent.GetComponent<RectTransform> ();
		rt.sizeDelta = new Vector2 (rt.rect.width, listItems.Count * ListItemHeight);
	}

	public void OnInviteCloseClicked () {
		gameObject.SetActive(false);
	}

}
