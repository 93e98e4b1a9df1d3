// Stand-in for the Control Freak touch-control asset: a controller holding sticks and zones whose
// state the start sets from typed input (stick N X Y, tap N). Members the game's scripts call, plus
// those setters.
using UnityEngine;

public class TouchController : MonoBehaviour
{
	public TouchStick[] sticks;
	public TouchZone[] touchZones;

	public TouchStick GetStick(int index)
	{
		return sticks[index];
	}

	public TouchZone GetZone(int index)
	{
		return touchZones[index];
	}
}

public class TouchStick : MonoBehaviour
{
	private Vector2 vec;

	/// <summary>
	/// Holds the stick at this vector, shortened to length 1; (0, 0) releases it.
	/// </summary>
	public void Hold(Vector2 vector)
	{
		vec = vector.magnitude > 1f ? vector.normalized : vector;
	}

	public bool Pressed()
	{
		return vec.magnitude > 0f;
	}

	public Vector2 GetVec()
	{
		return vec;
	}

	/// <summary>
	/// Degrees clockwise from up: right 90, left -90, down 180.
	/// </summary>
	public float GetAngle()
	{
		return Mathf.Atan2(vec.x, vec.y) * Mathf.Rad2Deg;
	}
}

public class TouchZone : MonoBehaviour
{
	private int tapFrame = -1;

	/// <summary>
	/// The zone is tapped in the next frame.
	/// </summary>
	public void Tap()
	{
		tapFrame = Time.frameCount + 1;
	}

	public bool JustUniPressed()
	{
		return Time.frameCount == tapFrame;
	}
}
