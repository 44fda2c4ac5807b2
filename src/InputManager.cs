/*
 * A Unity MonoBehaviour component with a debug method taking a string.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public InputManager()
	{
	}

	public void debug(string str){
	}
}
