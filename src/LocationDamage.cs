using UnityEngine;

/// <summary>
/// Hit box on a body part of an NPC (layer 13). Hits are passed to the NPC's CharacterDamage,
/// scaled for the part, after recording which part was hit.
/// </summary>
public class LocationDamage : MonoBehaviour
{
	[HideInInspector] public AI AIComponent;
	public DamagedBodyPart bodyPart = DamagedBodyPart.Torso;
	[Tooltip("Damage multiplier for a head hit.")]
	public float headMultiplier = 2.0f;
	[Tooltip("Damage multiplier for an arm or leg hit.")]
	public float limbMultiplier = 0.75f;

	private CharacterDamage CharacterDamageComponent;

	void Awake()
	{
		AIComponent = GetComponentInParent<AI>();
		CharacterDamageComponent = GetComponentInParent<CharacterDamage>();
	}

	/// <summary>Same arguments as CharacterDamage.ApplyDamage.</summary>
	public void ApplyDamage(float damage, Vector3 attackDir, Vector3 attackerPos, Transform attacker, bool isPlayer, bool isExplosion, Rigidbody hitBody = null, float bodyForce = 0.0f)
	{
		float multiplier = 1.0f;
		if (bodyPart == DamagedBodyPart.Head)
			multiplier = headMultiplier;
		else if (bodyPart != DamagedBodyPart.Torso && bodyPart != DamagedBodyPart.None)
			multiplier = limbMultiplier;

		CharacterDamageComponent.lastDamagedPart = bodyPart;
		// This part's own body takes the push of a killing hit when none is given.
		if (!hitBody)
			hitBody = GetComponent<Rigidbody>();
		CharacterDamageComponent.ApplyDamage(damage * multiplier, attackDir, attackerPos, attacker, isPlayer, isExplosion, hitBody, bodyForce);
	}
}
