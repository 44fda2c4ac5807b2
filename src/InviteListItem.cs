/*
 * Fills one invite row: AddListeItemData shows a nick, score and avatar and keeps a username and
 * table id, which InviteButtonClicked later sends through SocketController before hiding the row;
 * unfilled rows send empty strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteListItem : MonoBehaviour {
	public UnityEngine.UI.Text txtUsername;

	public UnityEngine.UI.Text txtScore;

	public UnityEngine.UI.Image imgAvatar;

	public bool isDelete;

	private string _un = string.Empty;

	private string _tableId = string.Empty;

	private Transform _trThis;

	private GameObject _goThis;

	/// <summary>
	/// Caches the transform on first call.
	/// </summary>
	public Transform GetTransform() {
		if(_trThis == null) {
			_trThis = this.transform;
		}

		return _trThis;
	}

	public GameObject GetGemeObject() {
		if(_goThis == null) {
			_goThis = this.gameObject;
		}

		return _goThis;
	}

	public void AddListeItemData(string nick, string score, string avatar, string username, string tableID) {
		txtUsername.text = nick;
		txtScore.text = score;
		Sprite spAvatar = Resources.Load<Sprite>("Avatars/av" + avatar);
		if(spAvatar == null) {
			// Unknown avatar ids fall back to the av9 sprite.
			spAvatar = Resources.Load<Sprite>("Avatars/av9");
		}

		// If both loads fail, the image keeps its current sprite.
		if(spAvatar != null) {
			imgAvatar.sprite = spAvatar;
		}

		_un = username;
		_tableId = tableID;

	}

	public void InviteButtonClicked() {
		SocketController.getInstance().SendInviteRequest(_un, _tableId);
		gameObject.SetActive(false);
	}
}
