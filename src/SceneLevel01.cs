/*
 * Button handler that opens a fixed web page in the browser.
 */
using UnityEngine;

public class SceneLevel01 : MonoBehaviour {
	
	public void BtnGreenlight(){
		Application.OpenURL("https://steamcommunity.com/sharedfiles/filedetails/?id=570329554");
	}
}
