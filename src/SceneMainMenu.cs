/*
 * Menu buttons store the chosen online or offline mode on GameManager, then load LevelMain.
 */
using UnityEngine;

public class SceneMainMenu : MonoBehaviour {
	
	public void BtnPlayOnline(){
		GameManager.Instance.offlineMode = false;
		PhotonNetwork.LoadLevel("LevelMain");
	}
	
	public void BtnPlayOffline(){
		GameManager.Instance.offlineMode = true;
		PhotonNetwork.LoadLevel("LevelMain");
	}
}
