using UnityEngine;
using System.Collections;

public class FlashingObject : MonoBehaviour
{
	public static FlashingObject Instance;
	
	private void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// After the delay, toggles the renderer 'times' times, 'interval' seconds apart, and leaves it
	/// visible.
	/// </summary>
	public void MakeObjectFlashSprite(SpriteRenderer spriteRenderer, int times, float interval, float delay)
	{
		StartCoroutine(Flash(spriteRenderer, times, interval, delay));
	}
	
	private IEnumerator Flash(SpriteRenderer spriteRenderer, int times, float interval, float delay)
	{
		yield return new WaitForSeconds(delay);
		for (int i = 0; i < times && spriteRenderer != null; i++)
		{
			spriteRenderer.enabled = !spriteRenderer.enabled;
			yield return new WaitForSeconds(interval);
		}
		if (spriteRenderer != null)
		{
			spriteRenderer.enabled = true;
		}
	}
}
