using UnityEngine;

public class TM_Projectile : MonoBehaviour {

	public float fDamage = 1;
	public float Lifetime_Seconds = 3;

	/// <summary>
	/// set by whoever fires it; the owner is the firing ship's root object, or null for enemy fire
	/// </summary>
	public Vector3 vVelocity;
	public GameObject owner;

	void Update () {
		transform.position += vVelocity * Time.deltaTime;

		Lifetime_Seconds -= Time.deltaTime;
		if(Lifetime_Seconds <= 0)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The projectile on other when the ship that target belongs to did not fire it, else null.
	/// </summary>
	public static TM_Projectile GetEnemyShot(Collider2D other, Component target)
	{
		TM_Projectile shot = other.GetComponent<TM_Projectile>();
		if (shot == null || shot.owner == target.transform.root.gameObject)
			return null;
		return shot;
	}
}
