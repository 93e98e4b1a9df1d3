using UnityEngine;

public static class Angle
{
	/// <summary>
	/// Degrees from 'from' to 'to': right is 0, up is 90, left is 180 and down is -90.
	/// </summary>
	public static float GetAngle(Vector3 from, Vector3 to)
	{
		return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
	}
}
