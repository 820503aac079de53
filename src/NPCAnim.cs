using UnityEngine;

/// <summary>
/// Plays the hurt and death animations of an NPC for the body part that was hit. The animation is
/// named prefix + part ("hurtHead", "deathTorso"); a hit with no part uses the prefix alone. An
/// Animator gets it as a trigger, a legacy Animation as a clip (the prefix clip if the part has none).
/// </summary>
public class NPCAnim : MonoBehaviour
{
	public string hurtPrefix = "hurt";
	public string deathPrefix = "death";

	private AI AIComponent;

	void Awake()
	{
		AIComponent = GetComponent<AI>();
	}

	public void AnimationHurtCaller(DamagedBodyPart part)
	{
		PlayPartAnimation(hurtPrefix, part);
	}

	public void AnimationKillCaller(DamagedBodyPart part)
	{
		PlayPartAnimation(deathPrefix, part);
	}

	void PlayPartAnimation(string prefix, DamagedBodyPart part)
	{
		string animName = part == DamagedBodyPart.None ? prefix : prefix + part;
		// A ragdoll death has already switched the animator off, so it is switched back on here.
		if (AIComponent.useMecanim)
		{
			AIComponent.AnimatorComponent.enabled = true;
			AIComponent.AnimatorComponent.SetTrigger(animName);
		}
		else
		{
			Animation anims = AIComponent.AnimationComponent;
			anims.enabled = true;
			if (anims[animName] == null)
				animName = prefix;
			// Above the movement layer, played once.
			anims[animName].layer = 1;
			anims[animName].wrapMode = WrapMode.Once;
			anims.CrossFade(animName);
		}
	}
}
