/*
 * Fires bursts of projectiles. StartBurst runs a coroutine that fires ShotsPerBurst shots and
 * waits TimeBetweenShots after each one. bIsFiring blocks a new burst until the last wait ends.
 * Each shot is an instance of Prefab_Projectile placed at the weapon plus the rotated
 * vFireOriginOffset. It is aimed along the weapon's up, or along vForceBurstToThisVector when that
 * is nonzero, then turned by a random inaccuracy. Its owner is the firing ship's root, so
 * GetEnemyShot ignores it on that ship's colliders.
 */
using UnityEngine;
using System.Collections;

public class TM_Weapon : MonoBehaviour {

	/// <summary>
	/// inspector stats
	/// </summary>
	public GameObject Prefab_Projectile;
	public float ProjectileSpeed_UnitsPerSecond = 15;
	public int ShotsPerBurst = 3;
	public float TimeBetweenShots = 0.1f;
	public AudioClip clip_fire;

	/// <summary>
	/// set by the ship before each burst
	/// </summary>
	public bool bIsFiring;
	public bool bSilent;
	public float ShotInaccuracy;
	public float ProjectileSpeedMultiplier = 1;
	public float BeamWidth_Units;
	public Vector2 vFireOriginOffset;
	public Vector3 vForceBurstToThisVector;
	private AudioSource mySource;

	void Awake () {
		mySource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Ignored while a burst is still firing.
	/// </summary>
	public void StartBurst()
	{
		if(bIsFiring)
			return;

		StartCoroutine(Burst_Coroutine());
	}

	IEnumerator Burst_Coroutine()
	{
		bIsFiring = true;
		for(int i = 0; i < ShotsPerBurst; ++i)
		{
			FireShot();
			yield return new WaitForSeconds(TimeBetweenShots);
		}
		bIsFiring = false;
	}

	void FireShot()
	{
		Vector3 vDirection = transform.up;
		if(vForceBurstToThisVector != Vector3.zero)
		{
			vDirection = vForceBurstToThisVector.normalized;
		}
		// With ShotInaccuracy 5, the direction turns about z by a random angle between -5 and 5
		// degrees. At 0 it is unchanged.
		vDirection = Quaternion.Euler(0, 0, Random.Range(-ShotInaccuracy, ShotInaccuracy)) * vDirection;

		GameObject shotObject = Instantiate(Prefab_Projectile);
		shotObject.transform.position = transform.position + transform.rotation * vFireOriginOffset;
		if(BeamWidth_Units > 0)
		{
			shotObject.transform.localScale = Vector3.one * BeamWidth_Units;
		}

		TM_Projectile shot = shotObject.GetComponent<TM_Projectile>();
		shot.vVelocity = vDirection * ProjectileSpeed_UnitsPerSecond * ProjectileSpeedMultiplier;
		shot.owner = transform.root.gameObject;

		if(!bSilent)
		{
			TM_AudioManager.PlayClip(clip_fire, mySource);
		}
	}
}
