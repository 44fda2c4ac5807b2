/*
 * Settings panel whose toggles read and write PlayerPrefs keys for sound, declining invites and
 * chat, and which marks the current login type. LogOut disconnects, ends any Facebook session,
 * resets the login state to guest and loads the login scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UISettings : MonoBehaviour 
{
	public Toggle tglDeclineTheInvite;
	public Toggle tglSound;
	public Toggle tglChat;
	public Toggle tglFacebookConnect;
	public Toggle tglZenvonoConnect;
	public Toggle tglGuestConnect;
	/// <summary>
	/// Stays false until initToggles has set every toggle, so change events raised while loading do
	/// not log the user out.
	/// </summary>
	private bool logOutToglesIsInit;

	void Start ()
	{
		logOutToglesIsInit = false;
		initToggles ();
	}

	void Update ()
	{
	
	}

	void initToggles ()
	{
		// Inverted: a stored 0 turns the sound toggle on, while a missing key or any other value
		// leaves it off.
		if (PlayerPrefs.HasKey ("SettingsSounds") && PlayerPrefs.GetInt ("SettingsSounds") == 0) {
			tglSound.isOn = true;
		} else {
			tglSound.isOn = false;
		}

		// A missing key or any value other than 1 leaves this toggle, and the chat toggle below,
		// off.
		if (PlayerPrefs.HasKey ("DeclineTheInvite") && PlayerPrefs.GetInt ("DeclineTheInvite") == 1) {
			tglDeclineTheInvite.isOn = true;
		} else {
			tglDeclineTheInvite.isOn = false;
		}

		if (PlayerPrefs.HasKey ("ChatInactive") && PlayerPrefs.GetInt ("ChatInactive") == 1) {
			tglChat.isOn = true;
		} else {
			tglChat.isOn = false;
		}
		switch (Constants.loginState) {
		case LoginState.GUEST:
			tglGuestConnect.isOn = true;
			break;
		case LoginState.ZENVONO:
			tglZenvonoConnect.isOn = true;
			break;
		case LoginState.FACEBOOK:
			tglFacebookConnect.isOn = true;
			break;
		default:
			break;
		}
		
		logOutToglesIsInit = true;
	}

	/// <summary>
	/// The new toggle value is ignored; any change after setup logs out.
	/// </summary>
	public void LogOutToggleClick (bool status){
		if (logOutToglesIsInit)
			LogOut ();
	}

	public void OnToggleClickedSounds ()
	{
		if (tglSound.isOn == true) {
			// Keeps the inverted meaning read in initToggles: on is stored as 0.
			PlayerPrefs.SetInt ("SettingsSounds", 0);
		} else {
			PlayerPrefs.SetInt ("SettingsSounds", 1);
		}
	}

	public void OnToggleClickedDeclineTheInvites ()
	{
		if (tglDeclineTheInvite.isOn == true) {
			PlayerPrefs.SetInt ("DeclineTheInvite", 1);
		} else {
			PlayerPrefs.SetInt ("DeclineTheInvite", 0);
		}
	}

	public void OnToggleClickedChatClose ()
	{
		if (tglChat.isOn == true) {
			PlayerPrefs.SetInt ("ChatInactive", 1);
		} else {
			PlayerPrefs.SetInt ("ChatInactive", 0);
		}
	}

	public void OpenSettings ()
	{
		gameObject.SetActive (true);
	}

	public void CloseSettings ()
	{
		gameObject.SetActive (false);
	}
	
	
	public static void LogOut(){
		GameManager.Instance.DisconnectFromServer (false);
		
		// FB is only touched once initialization has finished, and LogOut is called only for an
		// active login.
		if (GameManager.isFbInited) {
			if (FB.IsLoggedIn) {
				FB.LogOut();
			}
		}
		
		// Removes the saved login type and sets both login states to guest before the profile is
		// cleared and the login scene loads.
		PlayerPrefs.DeleteKey ("LastLoginState");
		Constants.RateUsAllowed = false;
		Constants.loginState = LoginState.GUEST;
		GameManager.Instance.LastLoginState = LoginState.GUEST;
		GameManager.CleanZenvoNoAccount(true);
		Constants.profile = null;
		SceneLoader.Instance.LoadScene ("LoginMenu");
	}

}
