/*
 * Shows a list of users who can be kicked from the current table, built from the seated players
 * and the audience. KickPlayerPopup collects the profiles. initPlayerList sorts them by sort point
 * and then real rating, rebuilds the item objects and sizes the content. Update eases each item
 * toward its row, and UpdateList drops deactivated items so the rest slide up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIKickUser : MonoBehaviour 
{
	public GameObject kickUserListItem;
	public GameObject kickUserListItemContent;
	public GameObject goKickUser;
	public float targetSpeed = 6.0f;
	float ListItemHeight = 90f ;
	private List<GameObject> listItems = new List<GameObject>();

	
	void OnEnable ()
	{
		// Same counter the invite list uses; enables and disables must stay paired.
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
				listItems [i].transform.localPosition = Vector3.Lerp (listItems [i].transform.localPosition, target, Time.deltaTime * targetSpeed);
			}
		}
	}

	public void KickPlayerPopup () {
		string[] playerList = Constants.tableData.GetProfilenames ();
		List<Profile> allUserList = new List<Profile>();
		for (int i = 0; i < playerList.Length; i++) {
			// Null or empty seat names are skipped before any profile lookup.
			if (!string.IsNullOrEmpty(playerList[i])) {
				Profile _p = Constants.GetProfileByUsername(playerList[i]);
				// Bots and the local player are never listed, whether seated or watching.
				if(_p.isBot){
					continue;
				}
				if (_p.un!=Constants.profile.un) {
					allUserList.Add(_p);
				}
			}
		}

		for (int i = 0; i < Constants.tableData.audience.Count; i++) {
			Profile _p = Constants.GetProfileByUsername(Constants.tableData.audience[i]);
			if(_p.isBot){
				continue;
			}
			if (_p.un!=Constants.profile.un) {
				allUserList.Add(_p);
			}
		}
		initPlayerList (allUserList);

	}

	public void OnKickUserClicked () {
		goKickUser.SetActive(true);
		KickPlayerPopup ();
	}

	void initPlayerList (List<Profile> playerList){
			
		playerList = SortByPacketByRating (playerList);
		// Old children are destroyed at the end of the frame; listItems is cleared at once so
		// Update stops moving them.
		clearKickList ();
		listItems.Clear ();
		for (int i = 0 ; i < playerList.Count; i++) {
			GameObject itm = Instantiate (kickUserListItem);
			itm.GetComponent<KickUserListItem> ().AddListeItemData (
				playerList [i].GetNick (),
				playerList [i].point.ToString (),
				playerList [i].avatar, 
				playerList [i].un,
				Constants.tableData.tableId.ToString ()
				);
			itm.transform.SetParent (kickUserListItemContent.transform);
			itm.gameObject.SetActive (true);
			itm.transform.localScale = Vector3.one;
			itm.transform.localPosition = new Vector3 (0, i * ListItemHeight * -1.0f);
			listItems.Add(itm);
		}

		var rt = kickUserListItemContent.GetComponent<RectTransform> ();
		// E.g. 3 users give a content height of 270.
		rt.sizeDelta = new Vector2 (rt.rect.width, playerList.Count * ListItemHeight);
	}

	void clearKickList ()
	{
		if (kickUserListItemContent.transform.childCount > 0) {
			List<GameObject> reference = new List<GameObject>();
			// create the list
			foreach (Transform child in kickUserListItemContent.transform)
			{
				reference.Add (child.gameObject);
			}
			// destroy each child with a called passed into the ForEach method
			reference.ForEach (
				delegate (GameObject child)
				{
					Destroy (child);
				}
			);
		}
	}

	/// <summary>
	/// Same in-place ordering as the invite list: highest sort point first, ties broken by the
	/// higher real rating.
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

	public void UpdateList ()
	{
		// Rows follow list order, so removing one item moves each later item up by 90.
		listItems = listItems.Where (itm => itm.activeSelf == true).ToList ();
		
		var rt = kickUserListItemContent.GetComponent<RectTransform> ();
		rt.sizeDelta = new Vector2 (rt.rect.width, listItems.Count * ListItemHeight);
	}

	public void OnKickUserCloseClicked(){
		gameObject.SetActive (false);
	}
}
