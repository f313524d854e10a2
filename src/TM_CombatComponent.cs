using UnityEngine;
using System.Collections.Generic;

public class TM_CombatComponent : MonoBehaviour {

	private List<System.Func<TM_Projectile, bool>> myOnHitFunctions = new List<System.Func<TM_Projectile, bool>>();

	/// <summary>
	/// f is handed every enemy projectile that touches this object; it returns true to destroy it.
	/// </summary>
	public void AddOnHitFunction(System.Func<TM_Projectile, bool> f)
	{
		myOnHitFunctions.Add(f);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		TM_Projectile shot = TM_Projectile.GetEnemyShot(other, this);
		if(shot == null)
			return;

		bool bDestroyShot = false;
		foreach(System.Func<TM_Projectile, bool> f in myOnHitFunctions)
		{
			bDestroyShot |= f(shot);
		}

		if(bDestroyShot)
		{
			Destroy(shot.gameObject);
		}
	}
}
