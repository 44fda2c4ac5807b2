/*
 * Shows one seat either as a player's nick and avatar or as an empty-seat marker. DoActiveProfile
 * hides the profile by CanvasGroup alpha instead of deactivating it and finds the player by the
 * name passed as nick. Any exception thrown inside, such as from a missing profile, is caught and
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeatButton : MonoBehaviour 
{
    private GameObject goThis;
    public GameObject goProfileParent;
    public GameObject goemptySeatParent;
	public Image avatarCircleImage;
    public Text textName;
    private CanvasGroup profileCanvasGroup;

    public GameObject GetgameObject()
    {
        // Caches gameObject on first use.
        if (goThis == null) goThis = this.gameObject;
        return goThis;
    }

    public void DoActiveProfile(bool active, string nick = "")
    {
        try {
            if(profileCanvasGroup == null) {
                profileCanvasGroup = goProfileParent.GetComponent<CanvasGroup>();
            }
            // The CanvasGroup is looked up once and reused; alpha 0 hides the profile while its
            // objects stay active.
            profileCanvasGroup.alpha = active ? 1 : 0;
    		
    		if(!active) {
    			textName.text = string.Empty;
    		} else {
    			Profile profile = Constants.GetProfileByUsername(nick);
				
				profile.SetAvatar(avatarCircleImage);
    			
    			textName.text = profile.GetNick();
    		}
        } catch (System.Exception e) {
            
        }
    }

    public void DoActiveEmptySeat(bool active)
    {
        // SetActive is called only when the state actually changes.
        if (goemptySeatParent.activeSelf != active)
            goemptySeatParent.SetActive(active);
    }
}
