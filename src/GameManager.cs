using UnityEngine;

/// <summary>
/// Lives across scenes. When a level loads it hands the menu's choice to PUN, connects when online,
/// joins or creates the room, and spawns the local player with its name and health texts.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance;
	public bool offlineMode = false;
	public bool isMobileVersion = false;
	
	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	private void OnLevelWasLoaded(int level)
	{
		// Offline, PUN answers at once with OnConnectedToMaster.
		PhotonNetwork.offlineMode = offlineMode;
		if (!offlineMode)
		{
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
	}
	
	private void OnConnectedToMaster()
	{
		PhotonNetwork.JoinRandomRoom();
	}
	
	private void OnPhotonRandomJoinFailed()
	{
		PhotonNetwork.CreateRoom(null);
	}
	
	private void OnJoinedRoom()
	{
		GameObject player = PhotonNetwork.Instantiate("Player", Vector3.zero, Quaternion.identity, 0);
		PhotonView playerView = player.GetComponent<PhotonView>();
		playerView.RPC("InstantiatePlayerName", PhotonTargets.AllBufferedViaServer, PhotonNetwork.playerName);
		playerView.RPC("InstantiatePlayerHealth", PhotonTargets.AllBufferedViaServer, player.GetComponent<PlayerController>().health.ToString());
	}
}
