/*
 * On ExpandRing, a coroutine grows the sibling circle trigger's radius linearly from zero toward
 * RingRadius over ExpandTime seconds, then sets it back to zero. Enemy shots it touches are
 * destroyed only while bIsExpanding is set, which covers exactly that growth.
 */
using UnityEngine;
using System.Collections;

public class ClearEnemyProjectilesRing : MonoBehaviour {

	public float RingRadius = 8;
	public float ExpandTime = 0.5f;
	private CircleCollider2D myTrigger;
	private bool bIsExpanding;

	void Awake () {
		myTrigger = GetComponent<CircleCollider2D>();
		myTrigger.radius = 0;
	}

	/// <summary>
	/// Grows the ring's trigger from nothing to RingRadius over ExpandTime, then it is gone again.
	/// </summary>
	public void ExpandRing()
	{
		StartCoroutine(ExpandRing_Coroutine());
	}

	IEnumerator ExpandRing_Coroutine()
	{
		bIsExpanding = true;
		float fTime = 0;
		while(fTime < ExpandTime)
		{
			// With the defaults, at fTime 0.25 the radius is 4. The loop stops before fTime
			// reaches ExpandTime, so the radius never quite reaches RingRadius.
			myTrigger.radius = Mathf.Lerp(0, RingRadius, fTime / ExpandTime);
			fTime += Time.deltaTime;
			yield return null;
		}
		myTrigger.radius = 0;
		bIsExpanding = false;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		TM_Projectile shot = TM_Projectile.GetEnemyShot(other, this);
		if(bIsExpanding && shot != null)
		{
			Destroy(shot.gameObject);
		}
	}
}
