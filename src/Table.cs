/*
 * A row in the table list. FillTable writes the table id, removes the lock and, for each seat
 * position, shows the player's nick and avatar or, for an empty seat, the sit button. ResetTable
 * only shows the lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class Table : MonoBehaviour {

    public Text tableId;
    public Button[] sitButtons;
	public Image[] avatarImages;
	public Text[] playerNames;
    public GameObject lockObject;
    public TableData tableData;

	/// <summary>
	/// Hides every direct child at start.
	/// </summary>
	void Start()
	{
		foreach(Transform tr in this.transform) {
			tr.gameObject.SetActive(false);
		}
	}

    public void FillTable(string id, TableData td)
    {
        tableId.text = id;
        tableData = td;
        lockObject.SetActive(false);
		
		// The seat count comes from playerNames; sitButtons and avatarImages must be at least as
		// long.
		for(int i = 0; i != playerNames.Length; i++) {
			Profile p = td.GetPlayerByPosition(i);
			
			if(p != null) {
				playerNames[i].text = p.GetNick();
				sitButtons[i].gameObject.SetActive(false);
				
				p.SetAvatar(avatarImages[i]);
			}
			else
			{
				playerNames[i].text = string.Empty;
				sitButtons[i].gameObject.SetActive(true);
			}
		}
    }

    public void ResetTable()
    {
        lockObject.SetActive(true);
    }
}
