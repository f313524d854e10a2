using UnityEngine;

public class DebrisComponent : MonoBehaviour {

	public float LaunchSpeed_UnitsPerSecond = 6;
	public float Lifetime_Seconds = 2;
	private Vector3 vVelocity;

	/// <summary>
	/// Throws the piece in a random direction in the XY plane.
	/// </summary>
	public void Launch()
	{
		Vector3 direction = Random.onUnitSphere;
		direction.z = 0;
		vVelocity = direction.normalized * LaunchSpeed_UnitsPerSecond;
	}

	void Update () {
		transform.position += vVelocity * Time.deltaTime;

		Lifetime_Seconds -= Time.deltaTime;
		if(Lifetime_Seconds <= 0)
		{
			Destroy(gameObject);
		}
	}
}
