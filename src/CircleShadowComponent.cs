using UnityEngine;

public class CircleShadowComponent : MonoBehaviour {

	/// <summary>
	/// set each frame by the ship; the higher the caster, the farther the shadow falls
	/// </summary>
	public float fShadowCasterHeight;
	public float ShadowOffsetPerUnitOfHeight = 0.1f;

	void Update () {
		// The offset is in world space, so the shadow falls the same way however the ship turns.
		float fOffset = fShadowCasterHeight * ShadowOffsetPerUnitOfHeight;
		transform.position = transform.parent.position + new Vector3(fOffset, -fOffset, 0);
	}
}
