/*
 * Declares two separate armor hierarchies, each an abstract base with a subclass overriding
 * HighlightArmor. Inspector groups tag fields and methods so EasyEditor shows Attributes and
 * Methods sections.
 */
using UnityEngine;
using EasyEditor;

namespace EasyEditor
{
public abstract class ArmorBaseClass1 : MonoBehaviour
{
	[Inspector (group = "Attributes")]
	public GameObject armor;
	public float protection;

	/// <summary>
	/// Virtual, so a subclass such as SublimeArmor1 can replace the logged message.
	/// </summary>
	[Inspector (group = "Methods")]
	virtual public void HighlightArmor()
	{
		Debug.Log ("BaseClass Highlight Armor");
	}

	/// <summary>
	/// Not virtual: every subclass inherits this same log line, even when HighlightArmor is
	/// overridden.
	/// </summary>
	[Inspector (group = "Methods")]
	public void DisplayBaseClassName()
	{
		Debug.Log ("ArmorBaseClass");
	}
}

public class SublimeArmor1 : ArmorBaseClass1
{
	[Inspector (group = "Attributes")]
	public Color sublimeColor;

	[Inspector (group = "Methods")]
	public override void HighlightArmor ()
	{
		Debug.Log ("SublimeArmor Highlight Armor");
	}
}

/// <summary>
/// Has the same members as ArmorBaseClass1 but is a separate base, so the two subclasses share no
/// type.
/// </summary>
public abstract class ArmorBaseClass2 : MonoBehaviour
{
	[Inspector (group = "Attributes")]
	public GameObject armor;
	public float protection;

	[Inspector (group = "Methods")]
	virtual public void HighlightArmor()
	{
		Debug.Log ("BaseClass Highlight Armor");
	}

	[Inspector (group = "Methods")]
	public void DisplayBaseClassName()
	{
		Debug.Log ("ArmorBaseClass");
	}
}

public class SublimeArmor2 : ArmorBaseClass2
{
	[Inspector (group = "Attributes")]
	public Color sublimeColor;

	[Inspector (group = "Methods")]
	public override void HighlightArmor ()
	{
		Debug.Log ("SublimeArmor Highlight Armor");
	}
}
}
