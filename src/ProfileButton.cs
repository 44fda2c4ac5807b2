/*
 * An empty Unity component: its Start and Update do nothing.
 */
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class ProfileButton : MonoBehaviour
{
	void Start ()
    {

    }

    void Update ()
    {
		
	}
}
