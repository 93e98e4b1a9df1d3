/*
 * Moves a crosshair to the mouse position at z 0, once PlayerController has linked it through
 * OnCrosshairCreated.
 */
using UnityEngine;

public class PlayerCrosshair : MonoBehaviour
{
	private PlayerController playerController;
	
	private void Awake()
	{
		//Don't destroy the object
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnCrosshairCreated(PlayerController playerController)
	{
		this.playerController = playerController;
	}
	
	private void Update()
	{
		
	}
	
	/// <summary>
	/// Positions are ignored until the crosshair is linked. z is forced to 0 because the world
	/// point carries the camera's depth.
	/// </summary>
	public void SetMousePosition(Vector3 mousePosition)
	{
		if (playerController == null)
		{
			return;
		}

		transform.position = new Vector3 (mousePosition.x, mousePosition.y, 0);
	}
}
