/*
 * Forwards a UI click to the inspector-named method on goScriptContainer through SendMessage,
 * ignoring missing receivers.
 */
using UnityEngine;

public class CustomButton : MonoBehaviour 
{
	[SerializeField]public string functionName = null;
	[SerializeField]public GameObject goScriptContainer = null;

	void Start() 
	{
	}

	public void CurrentUIButtonClick()
	{
		goScriptContainer.SendMessage(functionName, SendMessageOptions.DontRequireReceiver );
	}
}
