using UnityEngine;

public static class TM_InputManager {

	/// <summary>
	/// Sticks inside this length read as zero.
	/// </summary>
	const float fDeadZone = 0.2f;

	public static Vector2 GetLeftStickNormalized()
	{
		return ReadStick("Horizontal", "Vertical");
	}

	public static Vector2 GetRightStickNormalizedForWorldMovement()
	{
		return ReadStick("RightStickX", "RightStickY");
	}

	public static float RightTrigger()
	{
		return Input.GetAxis("RightTrigger");
	}

	public static float LeftTrigger()
	{
		return Input.GetAxis("LeftTrigger");
	}

	/// <summary>
	/// Zero inside the dead zone, else unit length.
	/// </summary>
	static Vector2 ReadStick(string xAxis, string yAxis)
	{
		Vector2 vStick = new Vector2(Input.GetAxis(xAxis), Input.GetAxis(yAxis));
		if (vStick.magnitude < fDeadZone)
			return Vector2.zero;
		return vStick.normalized;
	}
}
