using UnityEngine;

public class ShapeComponent : MonoBehaviour {

	/// <summary>
	/// set on the triangle prefab only
	/// </summary>
	public TM_Weapon groundWeapon;
	public TM_Weapon airWeapon;

	/// <summary>
	/// added to the target offset for one frame, then cleared
	/// </summary>
	public Vector3 vPositionAdjustment;
	public float MoveSpeed_UnitsPerSecond = 6;

	private Vector3 vTargetOffset;
	private bool bIsBlockingShots;
	private bool bIsLaunched;

	void Update () {
		if(bIsLaunched)
			return;

		transform.localPosition = Vector3.MoveTowards(transform.localPosition, vTargetOffset + vPositionAdjustment, MoveSpeed_UnitsPerSecond * Time.deltaTime);
		vPositionAdjustment = Vector3.zero;
	}

	/// <summary>
	/// The part glides to this local position over the next frames.
	/// </summary>
	public void MoveToNewTransformOffset(Vector3 vNewOffset)
	{
		vTargetOffset = vNewOffset;
	}

	/// <summary>
	/// The part leaves the ship like debris and is destroyed after a while.
	/// </summary>
	public void LaunchIntoSpace()
	{
		bIsLaunched = true;
		DisableSquareShieldBlockingAction();
		gameObject.AddComponent<DebrisComponent>().Launch();
	}

	public void EnableSquareShieldBlockingAction()
	{
		bIsBlockingShots = true;
	}

	public void DisableSquareShieldBlockingAction()
	{
		bIsBlockingShots = false;
	}

	/// <summary>
	/// While shielding, an enemy shot that touches the part is destroyed and charges the ship's beam.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		TM_Projectile shot = TM_Projectile.GetEnemyShot(other, this);
		if(!bIsBlockingShots || shot == null)
			return;

		Destroy(shot.gameObject);
		transform.root.GetComponent<PlayerController>().OnBlockedEnemyShot();
	}
}
