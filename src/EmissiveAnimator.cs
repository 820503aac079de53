/*
 * Pulses a material's emission colour between startingcolour and targetcolour, one full cycle
 * every emissiveRate seconds: the first half blends towards the target, the second half back.
 * OnValidate shows one of the two colours in the editor, chosen by toggleColourPreview.
 */
using UnityEngine;
public class EmissiveAnimator : MonoBehaviour {

	[SerializeField]
	private mystate state;

	[SerializeField]
	private Material mat;
	[SerializeField]
	private float emissiveRate;
	[SerializeField]
	private Color startingcolour;
	[SerializeField]
	private bool toggleColourPreview;
	[SerializeField]
	private Color targetcolour;

	private Color currentColor;

	private float time;




	// Update is called once per frame
	void Update ()
	{
		time += Time.deltaTime;

		if (time % emissiveRate < emissiveRate / 2)
		{
			currentColor = Color.Lerp (startingcolour, targetcolour, (time % (emissiveRate / 2) / (emissiveRate / 2)));
			if (mat) 
			{
				mat.SetColor ("_EmissionColor", currentColor);
			}
		}
		else
		{
			// With emissiveRate 2 and time 1.5, 1.5 % 2 is not below 1, so this branch runs with
			// blend 1.5 % 1 / 1 = 0.5, halfway back.
			currentColor = Color.Lerp (targetcolour, startingcolour, (time % (emissiveRate / 2) / (emissiveRate / 2)));
			if (mat) 
			{
				mat.SetColor ("_EmissionColor", currentColor);
			}
		}

	}
	void OnValidate()
	{
		if (!toggleColourPreview)
		{
			if (mat) 
			{
				mat.SetColor ("_EmissionColor", startingcolour);
			}
		}
		else
		{
			if (mat) 
			{
				mat.SetColor ("_EmissionColor", targetcolour);
			}
		}
	}
	enum mystate
	{
		Start,
		Starter,
		Target
	}

}
