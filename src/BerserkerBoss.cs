/*
 * Runs a two-phase boss on an AI component. Start records the starting hit points and begins a
 * coroutine that checks the health fraction once per second. When that fraction drops to
 * damageThreshold or below, it retunes the AI's shooting, range, damage and knockback. It then
 * starts a cycle in which the telegraph and charge coroutines keep restarting each other.
 */
using UnityEngine;
using System.Collections;
public class BerserkerBoss : MonoBehaviour
{
	private AI AIComponent;



	[Range(0.0f, 1.0f), Tooltip("If health gets lower than this fraction, the boss starts phase 2")]
	public float damageThreshold = 0.35f;
	private float InitialHP;

	private bool secondPhase;

	private bool charging;

	[Tooltip("Damage the boss deals per hit on phase 2")]
	public float secondPhaseDamage = 40.0f;

	[Tooltip("Knockback on phase 2")]
	public float secondPhaseForce = 10000.0f;

	WaitForSeconds chargeWait = new WaitForSeconds(1.5f);
	WaitForSeconds telegraphWait = new WaitForSeconds(2.5f);

	void Start()
	{
		AIComponent = GetComponent<AI>();

		InitialHP = AIComponent.CharacterDamageComponent.hitPoints;

		StartCoroutine(CheckThreshold());
	}

	IEnumerator CheckThreshold()
	{
		// Example: with 200 starting HP and a threshold of 0.35, polling continues until HP is 70
		// or less.
		while (AIComponent.CharacterDamageComponent.hitPoints/InitialHP > damageThreshold)
		{
			yield return new WaitForSeconds(1.0f);
		}

		secondPhase = true;
		AIComponent.delayShootTime = 0.0f;
		AIComponent.shootRange = 8.0f;
		AIComponent.attackRange = 200.0f;
		AIComponent.NPCAttackComponent.damage = secondPhaseDamage;
		AIComponent.NPCAttackComponent.force = secondPhaseForce;
		StartCoroutine(TelegraphPhase());
	}

	IEnumerator TelegraphPhase()
	{
		charging = false;

		AIComponent.Stun(1.0f);

		AIComponent.baseRunSpeed = 1.0f;
		yield return telegraphWait;
		StartCoroutine(ChargePhase());
	}

	IEnumerator ChargePhase()
	{
		AIComponent.baseRunSpeed = 70.0f;
		charging = true;
		yield return chargeWait;
		StartCoroutine(TelegraphPhase());
	}

}
