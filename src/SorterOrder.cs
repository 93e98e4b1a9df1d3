using UnityEngine;

public class SorterOrder : MonoBehaviour {
	
	private SpriteRenderer spriteRenderer;
	private int sortingOrder;
	private int spriteBoundSizeY;
	
	// Use this for initialization
	void Start () {
	
	spriteRenderer = GetComponent<SpriteRenderer>();
	spriteBoundSizeY = Mathf.RoundToInt(spriteRenderer.bounds.size.y * 100);
	}
	
	// LateUpdate is called once per frame
	void LateUpdate () {
		
		// The cast truncates before negating. A sprite whose bottom edge is nearer the screen
		// bottom gets a higher order and draws in front: a screen y of 120 gives -120.
		sortingOrder = (int)Camera.main.WorldToScreenPoint(spriteRenderer.bounds.min).y * -1;
		
		spriteRenderer.sortingOrder = sortingOrder;
	}
}
