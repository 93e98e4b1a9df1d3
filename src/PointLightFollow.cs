/*
 * Moves this light to its player's position every frame, z included.
 */
using UnityEngine;

public class PointLightFollow : MonoBehaviour
{
	public PlayerController playerController;
	
	private void Update()
	{
		if (playerController != null)
		{
			transform.position = playerController.transform.position;
		}
	}
}
