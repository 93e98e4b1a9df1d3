/*
 * Keeps a UI text at its player's position plus the offsets, showing textToShow.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerTextFollow : MonoBehaviour 
{
	public PlayerController playerController;
	public string textToShow = string.Empty;
	public float offsetX;
	public float offsetY;
	
	private Text text;
	
	private void Start()
	{
		GetComponent<Text>().text = textToShow;
	}
	
	private void Update() 
	{
		if (playerController != null)
		{
			Vector3 pos = playerController.transform.position;
			transform.position = new Vector3(pos.x + this.offsetX, pos.y + this.offsetY, pos.z);
		}

		// Applied every frame, so setting textToShow from elsewhere is enough to change the
		// displayed text.
		GetComponent<Text>().text = textToShow;
	}
}
