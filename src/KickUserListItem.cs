/*
 * Shows one user row in a kick list: it fills name, score and avatar from strings, keeps the
 * username and table id, and on click sends a kick request through the socket singleton, then
 * hides the row. AddListeItemData must run before a click, or the stored empty strings are sent.
 */
using UnityEngine;
using UnityEngine.UI;

public class KickUserListItem : MonoBehaviour
{
    public Text txtUsername;
    public Text txtScore;
    public Image imgAvatar;
    public bool isDelete;

    private Transform _trThis;
    private GameObject _goThis;
    private string _un = string.Empty;
    private string _tableId = string.Empty;

    public Transform GetTransform()
    {
        if (_trThis == null)
        {
            _trThis = transform;
        }

        return _trThis;
    }

    public GameObject GetGemeObject()
    {
        if (_goThis == null)
        {
            _goThis = gameObject;
        }

        return _goThis;
    }

    public void AddListeItemData(string nick, string score, string avatar, string username, string  tableID)
    {
        txtUsername.text = nick;
        txtScore.text = score;

        // For example, avatar "3" loads "Avatars/av3". An unknown id falls back to av9, and if
        // that is also missing, the current sprite is kept.
        Sprite avatarSprite = Resources.Load<Sprite>("Avatars/av" + avatar);

        if (avatarSprite == null) {
			avatarSprite = Resources.Load<Sprite> ("Avatars/av9");
		}

        if (avatarSprite != null) {
            imgAvatar.sprite = avatarSprite;
        }
        _un = username;
        _tableId = tableID;
    }

    public void KickUserButtonClicked() 
    {
        SocketController.getInstance().SendKickUser(_un, _tableId);
        gameObject.SetActive(false);
    }
}
